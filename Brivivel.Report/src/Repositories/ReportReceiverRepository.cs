/*
 * NHibernate repository for ReportReceiver, inheriting everything from the generic Repository.
 */
using Brivivel.Database.NHibernate;
using Brivivel.Report.Models;

namespace Brivivel.Report.Repositories
{
	public class ReportReceiverRepository : Repository<ReportReceiver>, IReportReceiverRepository
	{
	}
}
