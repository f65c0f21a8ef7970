using System;
using Brivivel.Environment;
using NHibernate.Mapping.Attributes;

namespace Brivivel.Task.Models
{
	/// <summary>
	/// 任务的实体对象。
	/// </summary>
	[Class(0, Table = "Task")]
	[Cache(1, Usage = CacheUsage.ReadWrite, Include = CacheInclude.All)]
	public class TaskEntity
	{
		/// <summary>
		/// 任务编号。
		/// </summary>
		[Id(0, Name = "Id")]
		[Generator(1, Class = "native")]
		public virtual long Id { get; set; }

		/// <summary>
		/// 名称。
		/// </summary>
		[Property(Column = "Name")]
		public virtual string Name { get; set; }

		/// <summary>
		/// 任务描述。
		/// </summary>
		[Property(Column = "Description")]
		public virtual string Description { get; set; }

		/// <summary>
		/// 创建人。
		/// </summary>
		[Property(Column = "UserCreated")]
		public virtual long UserCreated { get; set; }
		/// <summary>
		/// 责任人。
		/// </summary>
		[Property(Column = "UserIncharge")]
		public virtual long UserIncharge { get; set; }

		/// <summary>
		/// 最后修改人。
		/// </summary>
		[Property(Column = "UserModified")]
		public virtual long UserModified { get; set; }

		/// <summary>
		/// 私有。
		/// </summary>
		[Property(Column = "IsPrivate")]
		public virtual bool IsPrivate { get; set; }

		/// <summary>
		/// 所有者id。
		/// </summary>
		[Property(Column = "OwnerId")]
		public virtual long OwnerId { get; set; }

		/// <summary>
		/// 租户类型id。
		/// </summary>
		[Property(Column = "TenantTypeId")]
		public virtual string TenantTypeId { get; set; }

		/// <summary>
		/// 状态。
		/// </summary>
		[Property(Column = "Status")]
		public virtual TaskStatus Status { get; set; }

		/// <summary>
		/// 每工时完成进度。
		/// </summary>
		/// <remarks>
		/// 当设置了每工时完成进度，其相应的进度将实时统计计算，单位为千分之一。
		/// </remarks>
		[Property(Column = "WorkingHours")]
		public virtual float? WorkingHours { get; set; }

		/// <summary>
		/// 附件。
		/// </summary>
		[Property(Column = "Attachments")]
		public virtual string Attachments { get; set; }

		/// <summary>
		/// 开始日期。
		/// </summary>
		[Property(Column = "DateToStart")]
		public virtual DateTime DateToStart { get; set; }

		/// <summary>
		/// 期望日期。
		/// </summary>
		/// <remarks>
		/// 任务应该截止的日期。
		/// </remarks>
		[Property(Column = "DateToFinish")]
		public virtual DateTime? DateToFinish { get; set; }

		/// <summary>
		/// 完成时间。
		/// </summary>
		[Property(Column = "DateFinished")]
		public virtual DateTime? DateFinished { get; set; }

		/// <summary>
		/// 创建时间。
		/// </summary>
		[Property(Column = "DateCreated")]
		public virtual DateTime DateCreated { get; set; }

		/// <summary>
		/// 最后修改时间。
		/// </summary>
		[Property(Column = "DateModified")]
		public virtual DateTime DateModified { get; set; }


		/// <summary>
		/// An NHibernate proxy may be the object cloned here, so the copy may not behave like a
		/// plain loaded entity.
		/// </summary>
		public virtual TaskEntity Clone()
		{
			// MemberwiseClone makes a shallow copy. All the fields are values or immutable
			// strings, so the copy can be edited without touching the cached entity.
			return (TaskEntity)MemberwiseClone();
		}
	}
}
