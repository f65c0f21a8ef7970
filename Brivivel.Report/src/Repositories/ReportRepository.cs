/*
 * NHibernate repository for ReportEntity, inheriting everything from the generic Repository.
 */
using Brivivel.Database.NHibernate;
using Brivivel.Report.Models;

namespace Brivivel.Report.Repositories
{
	public class ReportRepository : Repository<ReportEntity>, IReportRepository
	{
	}
}
