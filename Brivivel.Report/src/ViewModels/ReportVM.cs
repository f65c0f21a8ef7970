/*
 * Form model for writing a report, validated by its data annotations and converted into a
 * ReportEntity by AsModel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Brivivel.Core.Components.Users;
using Brivivel.Report.Extensions;
using Brivivel.Report.Models;

namespace Brivivel.Report.ViewModels
{
	public class ReportVM
	{
		/// <summary>
		/// 日报、周报
		/// </summary>
		public ReportType ReportType { get; set; }
		
		public int WeekOccured { get; set; }
		
		/// <summary>
		/// 日报、周报的日期
		/// </summary>
		public DateTime DateOccured { get; set; }

		/// <summary>
		/// 内容
		/// </summary>
		[Display( Name = "内容" ) ][Required( ErrorMessage = "请填写报告内容" ) ][StringLength( 1000, ErrorMessage = "报告内容太多了" ) ]
		public string Body { get; set; }

		/// <summary>
		/// 审批人
		/// </summary>
		[Display( Name = "审批人" ) ]
		[System.ComponentModel.DataAnnotations.Required( ErrorMessage = "请指定一个报告审批人" ) ]
		public long AuditorId_UserId { get; set; }
		
		/// <summary>
		/// 上传的附件
		/// </summary>
		[Display( Name = "附件" )]
		public IEnumerable<long> AttachmentIds { get; set; }
				
		/// <summary>
		/// 接收人列表
		/// </summary>
		[Display( Name = "抄送给" )]
		public IEnumerable<long> Receivers_UserId { get; set; }
		
		/// <summary>
		/// Only Body, auditor, type, occurrence date and attachments are copied. Subject, AuthorId
		/// and the created and modified dates stay at their defaults, and AuditStatus stays 0,
		/// which is Approve. DateOccured is converted to UTC. AttachmentIds are JSON-encoded, so
		/// ids 3 and 7 become the string [3,7].
		/// </summary>
		public ReportEntity AsModel()
		{
			return new ReportEntity {
				Body = this.Body,
				AuditorId = this.AuditorId_UserId,
				ReportType = this.ReportType,
				DateOccured = this.DateOccured.ToUniversalTime(),
				Attachments = System.Web.Helpers.Json.Encode( this.AttachmentIds )
			};
		}
	}
}
