/*
 * Extension methods on ReportEntity that resolve ReportService from the DI container on every call
 * and pass the report's id, auditor id or the report itself on to it. WeekOccured instead builds a
 * year and week label from DateOccured without any service.
 */
using System;
using System.Collections.Generic;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Systems;
using Brivivel.Report.Models;
using Brivivel.Report.Services;

namespace Brivivel.Report.Extensions
{
	public static class ReportExtensions
	{
		public static ReportReceiver GetAuditorRecord( this ReportEntity report )
		{
			var reportService = Environment.DIContainer.Resolve<ReportService>();

			// The auditor record is looked up by both report id and AuditorId, with the flag set
			// to true; GetReceiverRecords passes false.
			return reportService.GetReceiverRecord( report.Id, report.AuditorId, true );
		}

		public static IEnumerable<ReportReceiver> GetReceiverRecords( this ReportEntity report )
		{
			var reportService = Environment.DIContainer.Resolve<ReportService>();

			return reportService.GetReceiverRecords( report.Id, false );
		}

		public static IEnumerable<Attachment> GetAttachments( this ReportEntity report )
		{
			var reportService = Environment.DIContainer.Resolve<ReportService>();

			return reportService.GetResolvedAttachmentList( report );
		}

		public static string WeekOccured( this ReportEntity report )
		{
			// Year and week both come from DateOccured converted to server local time.
			// ReportVM.AsModel stores this date as UTC, so this conversion undoes it.
			return string.Format(
				"{0} 年第 {1} 周",
				report.DateOccured.ToLocalTime().Year,
				report.DateOccured.ToLocalTime().GetWeekOfYear() );
		}
	}
}
