using Brivivel.Database.NHibernate;
using Brivivel.Report.Models;

namespace Brivivel.Report.Repositories
{
	/// <summary>
	/// The repository of reports that ReportService is given.
	/// </summary>
	public interface IReportRepository : IRepository<ReportEntity>
	{
	}
}
