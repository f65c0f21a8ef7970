/*
 * Posts system-authored comments on a task's comment thread when the task is created, edited,
 * reassigned, changes status or gains or loses members, and deletes the task's root comments when
 * the task is deleted. RegisterEventHandler attaches the private handlers to After events on the
 * event bus. Each posting handler builds a comment with CreateSystemComment, fills its Body with a
 * message and saves it through commentService. Both services are settable properties and have to
 * be assigned before any subscribed event fires. TaskCreate_After and TaskDelete_After listen on
 * the same TaskEntity bus, so each one checks the operation type itself.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Comments;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;
using Brivivel.Events;
using Brivivel.Search;
using Brivivel.Task.Extensions;
using Brivivel.Task.Models;
using Brivivel.Task.Services;
using System;

namespace Brivivel.Task.EventModules
{
    /// <summary>
    /// 任务评论事件模块
    /// 
    /// </summary>
    public class TaskCommentEventModule : IEventModule
    {
        /// <summary>
        /// Read only by TaskMember_After, to load the task that a member row belongs to.
        /// </summary>
        public TaskService taskService { get; set; }
        public CommentService commentService { get; set; }

        /// <summary>
        /// Each call attaches every handler again with +=, so calling it twice would post every
        /// system comment twice.
        /// </summary>
        public void RegisterEventHandler()
        {
            #region 任务描述更新
            EventBus<TaskEntity, TaskUpdateDescriptionEventArgs>.Instance().After += AfterTaskUpdateDescription;
            #endregion

            #region 任务截止日期修改
            EventBus<TaskEntity, TaskUpdateDateToFinishEventArgs>.Instance().After += AfterTaskUpdateDateToFinish;
            #endregion

            #region 任务负责人变更
            EventBus<TaskEntity, TaskUpdateManagerEventArgs>.Instance().After += AfterTaskUpdateManager;
            #endregion

            #region 任务状态变更
            EventBus<TaskEntity, TaskUpdateStatusEventArgs>.Instance().After += AfterTaskUpdateStatus;
            #endregion

            #region 任务删除之后
            // This bus also carries Create operations, so the handler filters for Delete.
            EventBus<TaskEntity>.Instance().After += TaskDelete_After;
            #endregion

            #region 任务创建之后
            // This handler also receives Delete operations from the same bus, so it filters for
            // Create.
            EventBus<TaskEntity>.Instance().After += TaskCreate_After;
            #endregion

            #region 任务成员创建或者删除事件
            EventBus<TaskMember>.Instance().After += TaskMember_After;
            #endregion


        }

        #region task 创建之后
        private void TaskCreate_After(TaskEntity task,CommonEventArgs eventArgs)
        {
            // Only Create operations post the creation comment; other operations on this bus are
            // ignored here.
            if (eventArgs.EventOperationType == (EventOperationType.Instance().Create()))
            {
                var comment = this.CreateSystemComment(task.Id);
                comment.Body = "任务已经创建（状态：进行中）";
                this.commentService.Create(comment);
            }
            
        }
        #endregion

        #region 任务描述更新后
        /// <summary>
        /// 任务描述更新后的任务评论
        /// </summary>
        /// <param name="task"></param>
        /// <param name="eventArgs"></param>
        private void AfterTaskUpdateDescription(TaskEntity task, TaskUpdateDescriptionEventArgs eventArgs)
        {
            var comment = this.CreateSystemComment(task.Id);
            comment.Body = "任务的描述已经更新。";
            this.commentService.Create(comment);
        }
        #endregion

        #region 任务截止日期变更后
        /// <summary>
        /// 任务截止日期变更后的评论
        /// </summary>
        /// <param name="task"></param>
        /// <param name="eventArgs"></param>
        private void AfterTaskUpdateDateToFinish(TaskEntity task, TaskUpdateDateToFinishEventArgs eventArgs)
        {
            var comment = this.CreateSystemComment(task.Id);

            // The message reads the task's new finish date, not eventArgs. A date is converted to
            // local time and shown as yy/MM/dd. A null date gets a fixed message meaning no
            // deadline.
            comment.Body = task.DateToFinish.HasValue
                ? string.Format("任务的截止日期被修改为 {0}。", task.DateToFinish.Value.ToLocalTime().ToString("yy/MM/dd"))
                : "任务的截止日期被设置为不限制。";

            this.commentService.Create(comment);

        }
        #endregion

        #region 任务负责人变更后
        private void AfterTaskUpdateManager(TaskEntity task, TaskUpdateManagerEventArgs eventArgs)
        {

            var comment = this.CreateSystemComment(task.Id);

            // The name is HTML-encoded because it is embedded inside anchor markup that is stored
            // in the comment body. The profile URL goes in data-href and the href does nothing, so
            // the page's script opens the profile.
            var userName = String.Format("<a href='javascript:;' data-href='{0}' class='pageslide' data-page-width='580'>{1}</a>",
                          SiteUrls.Instance().UserProfile(task.UserIncharge), System.Web.HttpUtility.HtmlEncode(UserContext.GetTrueNameByUserId(task.UserIncharge)));

            comment.Body = String.Format("{0} 成为了任务的负责人。", userName);
            this.commentService.Create(comment);
        }

        #endregion

        #region 任务状态更新后
        /// <summary>
        /// 任务状态更新后的评论
        /// </summary>
        /// <param name="task"></param>
        /// <param name="eventArgs"></param>
        private void AfterTaskUpdateStatus(TaskEntity task, TaskUpdateStatusEventArgs eventArgs)
        {
            var comment = this.CreateSystemComment(task.Id);

            // The switch reads the status the task already has, not eventArgs. Pending and any
            // status not listed return before Create, so only Started and Finished produce a
            // comment.
            switch (task.Status)
            {
                case TaskStatus.Started:
                    comment.Body = "任务重新开始了（状态：进行中）";
                    break;
                case TaskStatus.Pending:
                    return;
                case TaskStatus.Finished:
                    comment.Body = "任务完成了（状态：已完成）";
                    break;
                default:
                    return;
            }
            this.commentService.Create(comment);
        }
        #endregion

        #region 任务删除之后
        private void TaskDelete_After(TaskEntity task, CommonEventArgs eventArgs)
        {
            if (eventArgs.EventOperationType.Equals(EventOperationType.Instance().Delete()))
            {
                // Int32.MaxValue is passed as the count so that all of the task's root comments
                // come back in one call. Each one is then deleted in turn.
                var comments = this.commentService.GetRootComments(TenantTypeIds.Instance().Task(), task.Id, Int32.MaxValue, OrderBy.AsceToDate);
                foreach (var comment in comments)
                {
                    this.commentService.Delete(comment);
                }
            }
        }
        #endregion

        #region 任务成员发生变化
        private void TaskMember_After(TaskMember member, CommonEventArgs eventArgs)
        {
            // The member carries only TaskId, so the task is loaded to get the Id that the comment
            // references.
            var task = this.taskService.Get(member.TaskId);
            var comment = this.CreateSystemComment(task.Id);

            // The link is built before the operation type is checked, so it is also built when
            // nothing is posted.
            var usernameWithLink = String.Format("<a href='javascript:;' data-href='{0}' class='pageslide' data-page-width='580'>{1}</a>",
                                SiteUrls.Instance().UserProfile((member.UserId)), System.Web.HttpUtility.HtmlEncode(UserContext.GetTrueNameByUserId(member.UserId)));

            // On Create only Partner and Viewer roles post a message, and any other role posts
            // nothing. Delete and QuitTask post for every role. Any other operation type posts
            // nothing.
            if (eventArgs.EventOperationType.Equals(EventOperationType.Instance().Create()))
            {
                if (member.RoleInTask == RoleInTask.Partner)
                {
                    comment.Body = String.Format("{0} 成为了任务的成员。", usernameWithLink);
                    this.commentService.Create(comment);
                }
                else if (member.RoleInTask == RoleInTask.Viewer)
                {
                    comment.Body = String.Format("{0} 成为了任务的旁观者。", usernameWithLink);
                    this.commentService.Create(comment);
                }
            }
            else if (eventArgs.EventOperationType.Equals(EventOperationType.Instance().Delete()))
            {
                comment.Body = String.Format("{0} 已被移除出任务。", usernameWithLink);
                this.commentService.Create(comment);
            }
            else if (eventArgs.EventOperationType.Equals(EventOperationType.Instance().QuitTask()))
            {
                comment.Body = String.Format("{0} 已退出任务。", usernameWithLink);
                this.commentService.Create(comment);
            }

        }
        #endregion

        #region private
        //创建评论对象
        private Comment CreateSystemComment(Int64 taskId)
        {
            // Every system comment points at the task under the Task tenant type and carries the
            // fixed UserId and author label. Body starts empty for the caller to fill.
            return new Comment()
            {
                ReferenceId = taskId,
                ReferenceTenantTypeId = TenantTypeIds.Instance().Task(),
                UserId = -1,
                Author = "系统",
                Body = string.Empty
            };
        }
        #endregion
    }
}
