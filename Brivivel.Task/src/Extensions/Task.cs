/*
 * Extension methods that let views and other code read task data straight from entities:
 * operation-name strings for task events, a computed overdue status, attachments decoded from a
 * JSON id list, member and tenant lookups, and per-user statistics and membership checks. Apart
 * from the operation-name, status and date helpers, each method resolves a service from
 * DIContainer at call time and forwards the entity's ids, so every call reaches the service layer
 * and nothing is cached here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Helpers;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Users;
using Brivivel.Core;
using Brivivel.Core.TenantTypes;
using Brivivel.Environment;
using Brivivel.Task.Models;
using Brivivel.Task.Services;

namespace Brivivel.Task.Extensions
{
	/// <summary>
	/// 为 EventOperationType 提供与 Task 相关的扩展
	/// </summary>
	public static class TaskEventOperationTypeExtensions
	{
		/// <summary>
		/// 启动任务
		/// </summary>
		public static string StartTask(this Brivivel.Events.EventOperationType operationType)
		{
			// The operationType receiver is unused; it only lets the name be reached as an
			// extension on EventOperationType.
			return "StartTask";
		}
		
		/// <summary>
		/// 提交任务
		/// </summary>
		public static string SubmitTask(this Brivivel.Events.EventOperationType operationType)
		{
			return "SubmitTask";
		}
		
		/// <summary>
		/// 完成任务
		/// </summary>
		public static string FinishTask(this Brivivel.Events.EventOperationType operationType)
		{
			return "FinishTask";
		}
		
		/// <summary>
		/// 退出任务
		/// </summary>
		public static string QuitTask(this Brivivel.Events.EventOperationType operationType)
		{
			return "QuitTask";
		}
	}
}

namespace Brivivel.Task.Extensions
{
	/// <summary>
	/// 扩展任务的操作
	/// </summary>
	public static class TaskExtensions
	{
		/// <summary>
		/// 获得任务的真实状态
		/// </summary>
		public static TaskStatus GetTrueStatus(this TaskEntity task)
		{
			// 如果是进行中，并且时间已经超时，那么自动标记为超时
			if (Equals(task.Status, TaskStatus.Started) && task.DateToFinish != null)
			{
				// Compared with UtcNow, so DateToFinish is read as a UTC time; reaching the
				// deadline exactly counts as overdue, e.g. due 10:00 UTC is Overdue at 10:00 UTC.
				if (DateTime.UtcNow >= task.DateToFinish.Value)
				{
					return TaskStatus.Overdue;
				}
			}
			
			// Overdue is derived here rather than stored: a Started task without a due date, or
			// any other status, is returned unchanged.
			return task.Status;
		}
		
		/// <summary>
		/// 获得当前用户的任务工作时间
		/// </summary>
		public static float GetCurrentUserWorkingHours(this TaskEntity task)
		{
			var taskService = DIContainer.Resolve<TaskService>();
			// Looks up the member row for the signed-in user, so this needs
			// UserContext.CurrentUser to be set.
			TaskMember member = taskService.GetMemberRecord(task.Id, UserContext.CurrentUser.UserId);
			if(member != null)
				return member.WorkingHours;
			// A user with no member record on the task reports zero hours.
			return 0;
		}

		/// <summary>
		/// 获得任务的附件集合
		/// </summary>
		public static IEnumerable<Attachment> GetAttachmentList(this TaskEntity task)
		{
			// Returns null, not an empty sequence, when there are no attachments, so callers must
			// check for null.
			if (string.IsNullOrEmpty(task.Attachments))
				return null;

			// Attachments holds a JSON array of attachment ids; for example "[3,7]" decodes to ids
			// 3 and 7, which are fetched in one Gets call.
			var attachmentIds = Json.Decode<IEnumerable<long>>(task.Attachments);
			if (attachmentIds != null && attachmentIds.Any())
			{
				var attachmentService = DIContainer.Resolve<AttachmentService>();
				return attachmentService.Gets(attachmentIds);
			}
			return null;
		}

		/// <summary>
		/// 获得任务的负责人
		/// </summary>
		public static TaskMember GetManagerRecord(this TaskEntity task)
		{
			var taskService = DIContainer.Resolve<TaskService>();
			return taskService.GetManagerRecord(task);
		}

		/// <summary>
		/// 获得任务的成员集合
		/// </summary>
		public static IEnumerable<TaskMember> GetMemberRecords(this TaskEntity task)
		{
			var taskService = DIContainer.Resolve<TaskService>();
			return taskService.GetMemberRecords(task.Id);
		}

		/// <summary>
		/// 获得任务的协作人集合
		/// </summary>
		public static IEnumerable<TaskMember> GetPartnerRecords(this TaskEntity task)
		{
			var taskService = DIContainer.Resolve<TaskService>();
			return taskService.GetPartnerRecords(task.Id);
		}

		/// <summary>
		/// 获得任务的观看人集合
		/// </summary>
		public static IEnumerable<TaskMember> GetViewerRecords(this TaskEntity task)
		{
			var taskService = DIContainer.Resolve<TaskService>();
			return taskService.GetOnlookerRecords(task.Id);
		}

		/// <summary>
		/// 获得工作所在空间的地址
		/// </summary>
		public static string GetTenantUrl(this TaskEntity task)
		{
			var tenantTypeService = DIContainer.Resolve<TenantTypeService>();
			// The space is identified by the task's tenant type together with its OwnerId.
			return tenantTypeService.GetTenantUrl(task.TenantTypeId, task.OwnerId);
		}
		
		/// <summary>
		/// 获得工作的所在空间名
		/// </summary>
		public static string GetTenantName(this TaskEntity task)
		{
			var tenantTypeService = DIContainer.Resolve<TenantTypeService>();
			return tenantTypeService.GetTenantName(task.TenantTypeId, task.OwnerId);
		}
		
		/// <summary>
		/// 获得工作的所在空间类型名
		/// </summary>
		public static string GetTenantTypeName(this TaskEntity task)
		{
			var tenantTypeService = DIContainer.Resolve<TenantTypeService>();
			return tenantTypeService.GetTenantTypeName(task.TenantTypeId);
		}

		/// <summary>
		/// 获得任务到期时间的 易读类型的文本格式
		/// </summary>
		public static string GetDateToFinish(this TaskEntity task)
		{
			// Tasks without a due date show a full-width question mark instead of a date.
			if (task.DateToFinish == null)
				return "？";

			return task.DateToFinish.Value.ToFriendlyDate();
		}
	}
}

namespace Brivivel.Task.Extensions
{
	/// <summary>
	/// 扩展任务成员集合的操作
	/// </summary>
	public static class TaskMemberExtensions
	{
		/// <summary>
		/// 获得任务内容
		/// </summary>
		public static TaskEntity Task(this TaskMember member)
		{
			var taskService = DIContainer.Resolve<TaskService>();
			// Loads the parent task through TaskService on every call, using the member's TaskId.
			return taskService.Get(member.TaskId);
		}
	}
}

namespace Brivivel.Task.Extensions
{
    /// <summary>
    /// 扩展用户的功能操作
    /// </summary>
    public static class UserExtensions
    {
        /// <summary>
        /// 获取用户的任务统计结果
        /// </summary>
        public static object TaskStatistics(this User user, DateTime? date = null)
        {
            var taskService = DIContainer.Resolve<TaskService>();
            // Passing a date returns that day's statistics for the user; omitting it returns
            // overall statistics, and the object return type leaves the shape to the caller.
            if(date.HasValue)
                return taskService.GetUserDailyTaskStatistics(user.UserId, date.Value);
            return taskService.GetUserTaskStatistics(user.UserId);
        }

        /// <summary>
        /// 判断用户是否为指定任务的成员
        /// </summary>
        public static bool IsTaskMember(this User user, long taskId)
        {
            var taskService = DIContainer.Resolve<TaskService>();
            return taskService.IsMember(user.UserId, taskId);
        }
    }
}
