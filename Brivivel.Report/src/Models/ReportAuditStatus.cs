/*
 * Report audit states. Approve is 0, so an unset AuditStatus reads as Approve.
 */
namespace Brivivel.Report.Models
{
	public enum ReportAuditStatus
	{
		Approve = 0
	}
}
