/*
 * Turns task, task-member and task-comment events into in-site notices for the users involved.
 * RegisterEventHandler attaches the handlers to the event buses. noticeService and taskService are
 * set from outside and must be set before any event fires, because the handlers use them without
 * null checks. Each handler builds an HTML link to the task detail page, with the task name
 * HTML-encoded and a page width of 580. It then sends the notice either to one user with Send or
 * to the task's members with BatchSend. The sender is the task's last modifier, the event's
 * operator or the commenter.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Comments;
using Brivivel.Core.Components.Notices;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;
using Brivivel.Events;
using Brivivel.Task.Extensions;
using Brivivel.Task.Models;
using Brivivel.Task.Services;
using System;
using System.Linq;
using System.Net;

namespace Brivivel.Task.EventModules
{
    public class TaskNoticeEventModule : IEventModule
    {
        public NoticeService noticeService { get; set; }
        public TaskService taskService { get; set; }
        
        public void RegisterEventHandler()
        {
            // The event-args type picks the handler, so a manager change reaches
            // AfterTaskUpdateManager and not the generic Task_After.
            EventBus<TaskEntity, TaskUpdateDescriptionEventArgs>.Instance().After += AfterTaskUpdateDescription;
            EventBus<TaskEntity, TaskUpdateDateToFinishEventArgs>.Instance().After += AfterTaskUpdateDateToFinish;
            EventBus<TaskEntity, TaskUpdateManagerEventArgs>.Instance().After += AfterTaskUpdateManager;
            EventBus<TaskEntity>.Instance().After += Task_After;
            EventBus<Comment>.Instance().After += CommentTask_After;
            EventBus<TaskMember>.Instance().After += TaskMember_After;
        }

        /// <summary>
        /// Picks a message by operation type. Create notifies the person in charge, SubmitTask
        /// notifies the creator, and StartTask and FinishTask notify all members. Any other
        /// operation sends nothing. Each matched branch returns, so one event sends one kind of
        /// notice.
        /// </summary>
        private void Task_After(TaskEntity task, CommonEventArgs eventArgs)
        {
            var taskUrl = SiteUrls.Instance()._TaskDetail(task.Id);
            var taskName = WebUtility.HtmlEncode(task.Name);
            // The target URL goes in data-href and the width in data-page-width, matching the 580
            // passed to the notice service. Encoding the name keeps quotes or angle brackets in a
            // task name from breaking this markup.
            var linkText = "<a href='javascript:;' data-href='" + taskUrl + "' class='pageslide notice-handle' data-page-width='580' title='" + taskName + "'>" + taskName + "</a>";
            if(eventArgs.EventOperationType.Equals(EventOperationType.Instance().Create()))
            {
                var content = string.Format("你已成为任务 {0} 的负责人。", linkText);
                // The sender is the last modifier. The task id and the Task tenant type are
                // attached here, which BatchSend calls in this module do not get.
                noticeService.Send(task.UserModified, task.UserIncharge, content, taskUrl, 580, task.Id, TenantTypeIds.Instance().Task());
                return;
            }
            if(eventArgs.EventOperationType.Equals(EventOperationType.Instance().StartTask()))
            {
                var content = string.Format("任务 {0} 已重新启动。", linkText);
                SendNoticeToMembers(task, content, taskUrl);
                return;
            }
            if(eventArgs.EventOperationType.Equals(EventOperationType.Instance().SubmitTask()))
            {
                var content = string.Format("任务 {0} 已提交。", linkText);
                // A submission goes only to the creator, not to the other members.
                noticeService.Send(task.UserModified, task.UserCreated, content, taskUrl, 580, task.Id, TenantTypeIds.Instance().Task());
                return;
            }
            if(eventArgs.EventOperationType.Equals(EventOperationType.Instance().FinishTask()))
            {
                var content = string.Format("任务 {0} 已完成。", linkText);
                SendNoticeToMembers(task, content, taskUrl);
            }
        }

        private void AfterTaskUpdateDescription(TaskEntity task, TaskUpdateDescriptionEventArgs eventArgs)
        {
            var taskUrl = SiteUrls.Instance()._TaskDetail(task.Id);
            var taskName = WebUtility.HtmlEncode(task.Name);
            var taskLinkText = "<a href='javascript:;' data-href='" + taskUrl + "' class='pageslide notice-handle' data-page-width='580' title='" + taskName + "'>" + taskName + "</a>";
            var content = string.Format("任务 {0} 的描述已经更新。", taskLinkText);
            SendNoticeToMembers(task, content, taskUrl);
        }

        private void AfterTaskUpdateDateToFinish(TaskEntity task, TaskUpdateDateToFinishEventArgs eventArgs)
        {
            var taskUrl = SiteUrls.Instance()._TaskDetail(task.Id);
            var taskName = WebUtility.HtmlEncode(task.Name);
            var taskLinkText = "<a href='javascript:;' data-href='" + taskUrl + "' class='pageslide notice-handle' data-page-width='580' title='" + taskName + "'>" + taskName + "</a>";
            var content = string.Format("任务 {0} 截止时间已经更新。", taskLinkText);
            SendNoticeToMembers(task, content, taskUrl);
        }

        private void AfterTaskUpdateManager(TaskEntity task, TaskUpdateManagerEventArgs eventArgs)
        {
            var taskUrl = SiteUrls.Instance()._TaskDetail(task.Id);
            var taskName = WebUtility.HtmlEncode(task.Name);
            var taskLinkText = "<a href='javascript:;' data-href='" + taskUrl + "' class='pageslide notice-handle' data-page-width='580' title='" + taskName + "'>" + taskName + "</a>";
            // The new manager's true name is looked up by user id and HTML-encoded, then linked to
            // their profile.
            var managerName = "<a href='javascript:;' data-href='" + SiteUrls.Instance().UserProfile(task.UserIncharge) + "' class='pageslide' data-page-width='580'>" + WebUtility.HtmlEncode(UserContext.GetTrueNameByUserId(task.UserIncharge)) + "</a>";
            var content = string.Format("{0} 成为了任务 {1} 的负责人。", managerName, taskLinkText);
            var memberIds = taskService.GetMemberIds(task.Id);
            // The general message goes to members other than the new and the old manager. The new
            // manager gets the personal message below, and the old manager gets none. Example:
            // members {1, 2, 3}, old manager 2, new manager 3: only user 1 receives this one.
            noticeService.BatchSend(task.UserModified, memberIds.Where(m => m != task.UserIncharge && m != eventArgs.OutdateManagerId), content, taskUrl, 580);
            content = string.Format("你已成为任务 {0} 的负责人。", taskLinkText);
            noticeService.Send(task.UserModified, task.UserIncharge, content, taskUrl, 580, task.Id, TenantTypeIds.Instance().Task());
        }

        /// <summary>
        /// On Create, the added user is told their role, but only for Partner or Viewer; other
        /// roles return with no notice. On Delete, the removed user gets a notice with the plain
        /// encoded name and an empty URL instead of a link.
        /// </summary>
        private void TaskMember_After(TaskMember member, CommonEventArgs eventArgs)
        {
            var task = taskService.Get(member.TaskId);
            var content = string.Empty;
            if(eventArgs.EventOperationType.Equals(EventOperationType.Instance().Create()))
            {
                var taskUrl = SiteUrls.Instance()._TaskDetail(task.Id);
                var taskName = WebUtility.HtmlEncode(task.Name);
                var linkText = "<a href='javascript:;' data-href='" + taskUrl + "' class='pageslide notice-handle' data-page-width='580' title='" + taskName + "'>" + taskName + "</a>";
                switch(member.RoleInTask)
                {
                    case RoleInTask.Partner:
                        content = string.Format("你已成为任务 {0} 的一员。", linkText);
                        break;
                    case RoleInTask.Viewer:
                        content = string.Format("你已成为任务 {0} 的旁观者。", linkText);
                        break;
                    default:
                        return;
                }
                // The sender here is the operator from the event args, not the task's last
                // modifier.
                noticeService.Send(eventArgs.OperatorId, member.UserId, content, taskUrl, 580, task.Id, TenantTypeIds.Instance().Task());
                return;
            }
            if(eventArgs.EventOperationType.Equals(EventOperationType.Instance().Delete()))
            {
                content = string.Format("你已从任务 {0} 中被移出。", WebUtility.HtmlEncode(task.Name));
                noticeService.Send(eventArgs.OperatorId, member.UserId, content, string.Empty, 580, task.Id, TenantTypeIds.Instance().Task());
            }
        }

        private void CommentTask_After(Comment comment, CommonEventArgs eventArgs)
        {
            // Only newly created comments whose reference tenant is Task are handled. A UserId of
            // -1 stops here.
            if(eventArgs.EventOperationType.Equals(EventOperationType.Instance().Create()) && comment.ReferenceTenantTypeId.Equals(TenantTypeIds.Instance().Task()))
            {
                if(comment.UserId == -1) { return; }
                // Only top-level comments (ParentId 0) notify members; replies send nothing.
                if(comment.ParentId == 0)
                {
                    // For task comments, ReferenceId holds the task id.
                    var task = taskService.Get(comment.ReferenceId);
                    var url = SiteUrls.Instance()._TaskDetail(task.Id);
                    var taskName = WebUtility.HtmlEncode(task.Name);
                    var taskLinkText = "<a href='javascript:;' data-href='" + url + "' class='pageslide notice-handle' data-page-width='580' title='" + taskName + "'>" + taskName + "</a>";
                    var content = string.Format("任务 {0} 有了新的评论。", taskLinkText);
                    var memberIds = taskService.GetMemberIds(task.Id);
                    noticeService.BatchSend(comment.UserId, memberIds, content, url, 580);
                }
            }
        }

        /// <summary>
        /// Sends to every id GetMemberIds returns, with the task's last modifier as sender and no
        /// task id or tenant type attached.
        /// </summary>
        private void SendNoticeToMembers(TaskEntity task, string content, string noticeUrl)
        {
            var memberIds = taskService.GetMemberIds(task.Id);
            noticeService.BatchSend(task.UserModified, memberIds, content, noticeUrl, 580);
        }
    }
}
