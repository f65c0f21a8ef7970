/*
 * Backs the message center panels for the signed-in user. It reports unhandled notice and request
 * counts, lists notices, requests and reminders page by page, and handles posts that mark, accept,
 * refuse or delete them. The three notice-changing actions, and DeleteReminder when the reminder
 * was in effect, finish by calling ResetNewMessageCount. That method recounts unhandled notices
 * and requests and pushes the totals through MessageCenterMessenger. Authorizer checks guard the
 * notice list and the actions that name a notice, request or reminder by id. Batch actions work on
 * the current user's id directly.
 */
using Brivivel.Core.Components.Emotions;
using Brivivel.Core.Components.Messaging;
using Brivivel.Core.Components.Notices;
using Brivivel.Core.Components.Requests;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.Components.Reminder;
using Brivivel.Core.Hubs;
using Brivivel.Database.Paging;
using Brivivel.Core;
using Brivivel.Core.Security.Authorize;
using System;
using System.Collections.Generic;
using System.Web.Mvc;

namespace Brivivel.Web.Controllers
{
    /// <summary>
    /// 消息中心
    /// </summary>
    [UserAuthorize()]
    public class MessageCenterController : Controller
    {
        public NoticeService noticeService { get; set; }
        public MessageService messageService { get; set; }       
        public EmotionService emotionService { get; set; }
        public RequestService requestService { get; set; }
        public ReminderService reminderService { get; set; }
        /// <summary>
        /// Used only when a new reminder is created in Reminder.
        /// </summary>
        public TenantTypeService tenantTypeService { get; set; }
        

        /// <summary>
        /// 消息中心
        /// </summary>
        /// <param name="initMenu">默认显示的消息菜单, 通过它将初始化消息中心菜单的选中项</param>
        public ActionResult _MessageCenter(string initMenu)
        {
            long userId = UserContext.CurrentUser.UserId;
                      

            // Both counts are read for the current user on every render.
            int noticeCount = noticeService.GetUnhandledCount(userId);
            int requestCount = requestService.GetUnhandledInvitationsCount(userId);

            ViewData["noticeCount"] = noticeCount;
            ViewData["requestCount"] = requestCount;           
            // The reminder badge is always 0 here; no reminder count is read.
            ViewData["reminderCount"] = 0;
            ViewData["initMenu"] = initMenu;

           
            return View();
        }

        /// <summary>
        /// 通知面板
        /// </summary>
        /// <returns></returns>
        public ActionResult _NoticePanel()
        {
            return View();
        }

        /// <summary>
        /// 通知列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        [HttpGet()]
        public PartialViewResult _NoticeList(int pageIndex = 1)
        {
            User user = UserContext.CurrentUser;

            // The permission check is made against the current user's own id.
            if (!Authorizer.Instance().MessageCenter_Common(user.UserId))
            {
                return this.NoPermissionResult() as PartialViewResult;
            }

            // Page size is 13, the same as the request list; the second argument is always false
            // here.
            PagingDataSet<Notice> notices = noticeService.GetNotices(user.UserId, false, 13, pageIndex);

            // TotalRecords counts all matching notices, not just the ones on this page.
            ViewData["totalCount"] = notices.TotalRecords;
            return PartialView(notices);
        }

        [HttpPost]
        public JsonResult _DeleteHandledNotices()
        {
            long userId = UserContext.CurrentUser.UserId;
            noticeService.DeleteHandledNotices(userId);

            // This must run after the service change, or the pushed counts would still include the
            // deleted notices.
            ResetNewMessageCount();

            return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
        }

        [HttpPost]
        public JsonResult _SetNoticeHandled(long noticeId)
        {
            Notice notice = noticeService.Get(noticeId);

            // Permission is checked against the notice's recipient, not against the caller, so the
            // notice must be loaded first.
            if (!Authorizer.Instance().MessageCenter_Common(notice.ToUserId))
            {
                return this.NoPermissionResult() as JsonResult;
            }

            noticeService.SetHandled(noticeId);

            ResetNewMessageCount();

            return Json(new SystemMessageData(SystemMessageType.Success, "操作成功"));
        }

        [HttpPost]
        public JsonResult _BatchSetNoticesHandled()
        {
            User user = UserContext.CurrentUser; 
            noticeService.SetHandledAll(user.UserId);

            ResetNewMessageCount();

            return Json(new SystemMessageData(SystemMessageType.Success, "操作成功"));
        }

       
        /// <summary>
        /// 请求面板
        /// </summary>
        /// <returns></returns>
        public ActionResult _RequestPanel()
        {
            return View();
        }

        /// <summary>
        /// 请求列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public ActionResult _RequestList(int pageIndex = 1)
        {
            User user = UserContext.CurrentUser;
            // This service takes the page index before the page size, the reverse of GetNotices.
            PagingDataSet<RequestEntity> requests = requestService.GetAllInvitations(user.UserId, pageIndex, 13);
            return View(requests);
        }

        [HttpPost]
        public ActionResult _AcceptRequest(long requestId)
        {
            // Authorizer decides from the request id alone.
            if (!Authorizer.Instance().Request_Manage(requestId))
            {
                return this.NoPermissionResult();
            }

            // Accepting or refusing a request does not call ResetNewMessageCount, so the pushed
            // request count is not refreshed here.
            requestService.ChangeStatus(requestId, RequestStatus.Accepted);
            return Json(new SystemMessageData(SystemMessageType.Success, "处理成功"));
        }

        [HttpPost]
        public ActionResult _RefuseRequest(long requestId)
        {
            if (!Authorizer.Instance().Request_Manage(requestId))
            {
                return this.NoPermissionResult();
            }

            requestService.ChangeStatus(requestId, RequestStatus.Refused);
            return Json(new SystemMessageData(SystemMessageType.Success, "处理成功"));
        }

        [HttpPost]
        public ActionResult _AcceptAllRequests()
        {
            User user = UserContext.CurrentUser;

            // No per-request check is made; the service is given only the current user's id.
            requestService.AcceptAllRequests(user.UserId);

            return Json(new SystemMessageData(SystemMessageType.Success, "处理成功"));
        }

        [HttpPost]
        public ActionResult _DeleteHandledRequests()
        {
            User user = UserContext.CurrentUser;

            requestService.DeleteHandledRequests(user.UserId);

            return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
        }

        /// <summary>
        /// 提醒面板
        /// </summary>
        /// <returns></returns>
        public ActionResult _ReminderPanel()
        {
            return View();
        }

        public ActionResult _ReminderList(int pageIndex = 1)
        {
            User user = UserContext.CurrentUser;
            // Page size 10, given before the page index.
            PagingDataSet<Reminder> reminders = reminderService.GetUserReminders(user.UserId, 10, pageIndex);

            return View(reminders);
        }

        [HttpPost]
        public JsonResult Reminder(long tenantId, string tenantTypeId, DateTime dateTime, ReminderType reminderType, ReminderPeriod period = ReminderPeriod.None)
        {
            User user = UserContext.CurrentUser;

            // An existing reminder is found by user, object id and tenant type together, so there
            // is one create-or-update path per combination.
            Reminder reminder = reminderService.Get(user.UserId, tenantId, tenantTypeId);
            if (reminder == null || reminder.Id <= 0)
            {
                // These checks apply only when creating; an update skips them.
                if (tenantId <= 0 || String.IsNullOrEmpty(tenantTypeId))
                {
                    return Json(new SystemMessageData(SystemMessageType.Failed));
                }

                // A one-off reminder cannot be set in the past. For example, period None with a
                // time an hour ago returns NotDefind, while a periodic reminder with the same time
                // goes on to be created.
                if (period == ReminderPeriod.None && dateTime < DateTime.Now)
                {
                    return Json(new SystemMessageData(SystemMessageType.NotDefind));
                }

                string tenantTypeName = tenantTypeService.GetTenantTypeName(tenantTypeId);
                string tenantName = tenantTypeService.GetTenantName(tenantTypeId, tenantId);

                // DateRemind is the request time converted to UTC, adjusted by the service for the
                // period, then converted to UTC again.
                reminder = new Reminder()
                {
                    UserId = user.UserId,
                    ObjectId = tenantId,
                    TenantTypeId = tenantTypeId,
                    DateRemind = reminderService.AdjustingDateRemind(dateTime.ToUniversalTime(), period).ToUniversalTime(),
                    Ahead = reminderType,
                    Period = period
                };

                reminderService.Create(reminder);
            }
            else
            {
                // On update, only Ahead changes; the dateTime and period sent with the request are
                // not applied.
                reminder.Ahead = reminderType;
                reminderService.Update(reminder);
            }

            return Json(new SystemMessageData(SystemMessageType.Success));
        }

        /// <summary>
        /// 删除提醒
        /// </summary>
        /// <param name="reminderId"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult DeleteReminder(long reminderId)
        {
            Reminder reminder = reminderService.Get(reminderId);
            // Permission is checked against the reminder's owner, which requires loading the
            // reminder first.
            if (!Authorizer.Instance().MessageCenter_Common(reminder.UserId))
            {
                return this.NoPermissionResult() as JsonResult;
            }

            reminderService.Delete(reminder);
            // IsEffective is read from the object loaded before the delete; the count is refreshed
            // only when it is set.
            if (reminder.IsEffective)
            {
                ResetNewMessageCount();
            }

            return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
        }

        [HttpPost]
        public JsonResult DeleteReminders()
        {
            User user = UserContext.CurrentUser;

            // A page size of int.MaxValue on page 1 fetches every reminder of the user at once.
            // They are deleted one by one, and no count refresh follows.
            IEnumerable<Reminder> reminders = reminderService.GetUserReminders(user.UserId, int.MaxValue, 1);
            if (reminders != null)
            {
                foreach (Reminder reminder in reminders)
                {
                    reminderService.Delete(reminder);
                }
            }

            return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
        }

        public ActionResult _MessageSettings()
        {
            return View();
        }

        /// <summary>
        /// 重设未读消息数量，并刷新
        /// </summary>
        public void ResetNewMessageCount()
        {
            long userId = UserContext.CurrentUser.UserId;

            int noticeCount = noticeService.GetUnhandledCount(userId);
            int requestCount = requestService.GetUnhandledInvitationsCount(userId);
            // Only the notice and request counts are recomputed; the two middle arguments are
            // passed as 0.
            MessageCenterMessenger.ResetNewMessageCount(userId, noticeCount, 0, 0, requestCount);
        }
    }
}
