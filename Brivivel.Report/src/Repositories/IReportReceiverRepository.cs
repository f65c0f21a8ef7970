using Brivivel.Database.NHibernate;
using Brivivel.Report.Models;

namespace Brivivel.Report.Repositories
{
	/// <summary>
	/// The repository of report receivers that ReportService is given.
	/// </summary>
	public interface IReportReceiverRepository : IRepository<ReportReceiver>
	{
	}
}
