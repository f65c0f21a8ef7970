/*
 * NHibernate attribute-mapped entities for the Report and ReportReceiver tables. Both are cached
 * in the second-level cache with nonstrict read-write usage. ReportEntity holds one report and
 * keeps its attachment ids as one serialized string. ReportReceiver links a report to a user and
 * flags whether that user is the auditor and whether they have read the report.
 */
namespace Brivivel.Report.Models
{
	using System;
	using NHibernate.Mapping.Attributes;

	/// <summary>
	/// The leading numbers in Class and Cache set the order of the generated mapping elements, so
	/// Class must stay at 0.
	/// </summary>
	[Class( 0, Table = "Report" )]
	[Cache( 1, Usage = CacheUsage.NonstrictReadWrite, Include = CacheInclude.NonLazy )]
	public class ReportEntity
	{
		/// <summary>
		/// Members are virtual so NHibernate can build lazy proxies. Native generation lets the
		/// database assign the id, so a new entity has Id 0 until it is saved.
		/// </summary>
		[Id( 0, Name = "Id" ) ]
		[Generator( 1, Class = "native" )]
		public virtual long Id { get; set; }
		/// <summary>
		/// 报告主题
		/// </summary>
		[Property( Column = "Subject" )]
		public virtual string Subject { get; set; }
		/// <summary>
		/// 报告类容
		/// </summary>
		[Property( Column = "Body" )]
		public virtual string Body { get; set; }
		/// <summary>
		/// 作者ID
		/// </summary>
		[Property( Column = "AuthorId" )]
		public virtual long AuthorId { get; set; }
		/// <summary>
		/// 报告类型，日报、周报
		/// </summary>
		[Property( Column = "ReportType" )]
		public virtual ReportType ReportType { get; set; }
		/// <summary>
		/// 报告审核人ID
		/// </summary>
		[Property( Column = "AuditorId" )]
		public virtual long AuditorId { get; set; }
		/// <summary>
		/// 报告审核状态
		/// </summary>
		[Property( Column = "AuditStatus" )]
		public virtual ReportAuditStatus AuditStatus { get; set; }
		/// <summary>
		/// 附件ID集合序列化成的字符串
		/// </summary>
		[Property( Column = "Attachments" )]
		public virtual string Attachments { get; set; }
		/// <summary>
		/// 日报、周报的日期
		/// </summary>
		[Property( Column = "DateOccured" )]
		public virtual DateTime DateOccured { get; set; }
		/// <summary>
		/// 报告创建时间
		/// </summary>
		[Property( Column = "DateCreated" )]
		public virtual DateTime DateCreated { get; set; }
		/// <summary>
		/// 报告修改时间
		/// </summary>
		[Property( Column = "DateModified" )]
		public virtual DateTime DateModified { get; set; }
	}

	/// <summary>
	/// Receiver rows reference the report only through the plain ReportId column; no association is
	/// mapped.
	/// </summary>
	[Class( 0, Table = "ReportReceiver" )]
	[Cache( 1, Usage = CacheUsage.NonstrictReadWrite, Include = CacheInclude.NonLazy )]
	public class ReportReceiver
	{
		/// <summary>
		/// Uses the same native id generation as ReportEntity.
		/// </summary>
		[Id( 0, Name = "Id" ) ]
		[Generator( 1, Class = "native" )]
		public virtual long Id { get; set; }
		/// <summary>
		/// 报告ID
		/// </summary>
		[Property( Column = "ReportId" )]
		public virtual long ReportId { get; set; }
		/// <summary>
		/// 接收者ID
		/// </summary>
		[Property( Column = "ReceiverId" )]
		public virtual long ReceiverId { get; set; }
		/// <summary>
		/// 是否时审核人
		/// </summary>
		[Property( Column = "IsAuditor" )]
		public virtual bool IsAuditor { get; set; }
		/// <summary>
		/// 接收者是否已阅读
		/// </summary>
		[Property( Column = "Receipted" )]
		public virtual bool Receipted { get; set; }
	}
}
