using Brivivel.Environment;
using NHibernate.Mapping.Attributes;

namespace Brivivel.Task.Models
{
	/// <summary>
	/// 任务成员。
	/// </summary>
	[Class(0, Table = "TaskMember")]
	[Cache(1, Usage = CacheUsage.ReadWrite, Include = CacheInclude.All)]
	public class TaskMember
	{
		/// <summary>
		/// 任务成员编号。
		/// </summary>
		[Id(0, Name = "Id")]
		[Generator(1, Class = "native")]
		public virtual long Id { get; set; }

		/// <summary>
		/// 用户编号。
		/// </summary>
		[Property(Column = "UserId")]
		public virtual long UserId { get; set; }

		/// <summary>
		/// 任务编号。
		/// </summary>
		[Property(Column = "TaskId")]
		public virtual long TaskId { get; set; }

		/// <summary>
		/// 任务中角色。
		/// </summary>
		[Property(Column = "RoleInTask")]
		public virtual RoleInTask RoleInTask { get; set; }

		/// <summary>
		/// 工时。
		/// </summary>
		/// <remarks>
		/// 成员自己计算得出的工时，用以任务的进度计算。
		/// </remarks>
		[Property(Column = "WorkingHours")]
		public virtual float WorkingHours { get; set; }

		/// <summary>
		/// 已查看任务。
		/// </summary>
		[Property(Column = "Receipted")]
		public virtual bool Receipted { get; set; }

		/// <summary>
		/// This is a shallow copy; editing it leaves the cached, second-level ReadWrite instance
		/// unchanged.
		/// </summary>
		public virtual TaskMember Clone()
		{
			return (TaskMember)MemberwiseClone();
		}
	}
}
