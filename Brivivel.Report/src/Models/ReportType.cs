/*
 * Report kinds, daily or weekly, with Chinese Display names for labels.
 */
using System.ComponentModel.DataAnnotations;

namespace Brivivel.Report.Models
{
	public enum ReportType
	{
		[Display(Name="日报")]
		Daily  = 0,
		[Display(Name="周报")]
		Weekly = 1
	}
}
