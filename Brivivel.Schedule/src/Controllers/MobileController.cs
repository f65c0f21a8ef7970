/*
 * Serves a mobile schedule page and the JSON data behind it. The three list actions differ only in
 * which schedule query they pass to _structureScheduleList. That method runs the query once for
 * each day from two days back to thirty days ahead, keeps only the schedules the current user may
 * view, and groups them under a key for each day. ScheduleDetail loads one schedule, checks view
 * permission, and returns all of its fields with attachments and members. List items and details
 * both use _getSchedulePermissions and _getScheduleUrls, so the permissions and urls objects have
 * the same shape in each.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.UI;
using Brivivel.Schedule.Extensions;
using Brivivel.Schedule.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Brivivel.UI.Widgets;

namespace Brivivel.Schedule.Controllers
{
    [UserAuthorize]
    public class MobileController : Controller
    {
        /// <summary>
        /// 用户Service
        /// </summary>
        public UserService userService { get; set; }
        /// <summary>
        /// 日程Service
        /// </summary>
        public ScheduleService scheduleService { get; set; }

        /// <summary>
        /// 附件Service
        /// </summary>
        public Brivivel.Core.Components.Attachments.AttachmentService attachmentService { get; set; }

        #region 视图

        [WidgetAttribute("Mobile_Schedule", "移动端日程相关", null)]
        public ActionResult MobileScheduleList()
        {
            return View("_MobileSchedule");
        }

        #endregion

        #region Json返回数据
        #region 日程列表

        /// <summary>
        /// Returns the current user's schedules as a sequence of { key, schedules } day groups.
        /// AllowGet is needed because MVC's JsonResult rejects GET requests without it.
        /// </summary>
        public JsonResult UserScheduleListData()
        {
            var schedulingList = this._structureScheduleList(scheduleService.GetUserSchedules);
            return Json(schedulingList, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Same output as UserScheduleListData; only the service query passed in differs.
        /// </summary>
        public JsonResult SubordinateScheduleListData()
        {
            var schedulingList = this._structureScheduleList(scheduleService.GetSubordinateSchedules);
            return Json(schedulingList, JsonRequestBehavior.AllowGet);
        }
        public JsonResult JuniorScheduleListData()
        {
            var schedulingList = this._structureScheduleList(scheduleService.GetJuniorSchedules);
            return Json(schedulingList, JsonRequestBehavior.AllowGet);
        }

        #region 返回详细信息json

        /// <summary>
        /// Errors come back in two different JSON shapes. A missing schedule gives a
        /// SystemMessageData warning, while a denied view gives { Error = -1, Message }, so clients
        /// must handle both.
        /// </summary>
        public ActionResult ScheduleDetail(long scheduleId)
        {
            var scheduleEntity = scheduleService.GetSchedule(scheduleId);
            if (scheduleEntity == null)
                return Json(new SystemMessageData(Brivivel.Core.SystemMessageType.Warning, "没有找到相关日程"), JsonRequestBehavior.AllowGet);
            if (!Authorizer.Instance().Schedule_View(scheduleEntity))
                return Json(new 
                {
                    Error = -1,
                    Message = "没有权限查看相关的日程"
                }, JsonRequestBehavior.AllowGet);

            IEnumerable<dynamic> attachments = new List<dynamic>();
            if (!string.IsNullOrEmpty(scheduleEntity.Attachment))
            {
                // Attachment holds comma-separated numeric ids; for example "3,7" yields ids 3 and
                // 7. Convert.ToInt64 throws on any entry that is not a number, and it runs only
                // when the lazy Select is enumerated.
                var attachArr = scheduleEntity.Attachment.Split(new char[] { ',' });
                var ids = attachArr.Select(s => Convert.ToInt64(s));
                attachments = Brivivel.Core.MobileViewModelAdapter.GetAttachmentListModel(ids);
            }
            // Times are converted with ToLocalTime and sent twice, once as full "yyyy/MM/dd HH:mm"
            // and once as short "MM/dd HH:mm"; repeatUntilDate uses dashes instead. Unset repeat
            // fields become empty strings. Members exclude the creator and the person in charge,
            // so neither is listed twice.
            return Json(new
            {
                id = scheduleEntity.Id,
                name = scheduleEntity.Name,
                isAllday = scheduleEntity.IsAllday,
                isPrivate = scheduleEntity.IsPrivate,
                address = scheduleEntity.Address,
                description = scheduleEntity.Description,
                isrepeat = scheduleEntity.IsRepeat,
                repeatType = scheduleEntity.RepeatType.HasValue ? scheduleEntity.RepeatType.EnumMetadataDisplay() : string.Empty,
                repeatCount = scheduleEntity.RepeatCount,
                repeatEndType = scheduleEntity.RepeatEndType.HasValue ? scheduleEntity.RepeatEndType.Value.EnumMetadataDisplay() : string.Empty,
                repeatUntilDate = scheduleEntity.RepeatUntilDate.HasValue ? scheduleEntity.RepeatUntilDate.Value.ToLocalTime().ToString("yyyy-MM-dd HH:mm") : string.Empty,
                dateTimeStart = scheduleEntity.DateTimeStart.ToLocalTime().ToString("yyyy/MM/dd HH:mm"),
                dateTimeStartStr = scheduleEntity.DateTimeStart.ToLocalTime().ToString("MM/dd HH:mm"),
                dateTimeEnd = scheduleEntity.DateTimeEnd.ToLocalTime().ToString("yyyy/MM/dd HH:mm"),
                dateTimeEndStr = scheduleEntity.DateTimeEnd.ToLocalTime().ToString("MM/dd HH:mm"),
                creater = Brivivel.Core.MobileViewModelAdapter.GetUserViewModel(scheduleEntity.UserCreated),
                charger = Brivivel.Core.MobileViewModelAdapter.GetUserViewModel(scheduleEntity.UserInCharge),
                members = Brivivel.Core.MobileViewModelAdapter.GetUserViewModel(scheduleEntity.Members.Select(m => m.UserId).Where(u => u != scheduleEntity.UserCreated && u != scheduleEntity.UserInCharge)),
                attachments = attachments,
                permissions = this._getSchedulePermissions(scheduleEntity),
                urls = this._getScheduleUrls(scheduleEntity)
            }, JsonRequestBehavior.AllowGet);
        }
        #endregion
        #endregion
        #endregion

        #region private
        /// <summary>
        /// 日程搜索
        /// </summary>
        /// <param name="getSchedules"></param>
        /// <returns></returns>
        private IEnumerable<dynamic> _structureScheduleList(QueryUserSchedule getSchedules)
        {
            // DateTime.Now keeps its time of day, but the keys use date.Date, so only the calendar
            // day shows.
            var currentDate = DateTime.Now;
            var user = UserContext.CurrentUser;
            var listSource = new Dictionary<string, List<dynamic>>();
            // Spans 33 days: i = -2 is two days before today and i = 30 is thirty days after. Each
            // i makes its own query call.
            for (int i = -2; i <= 30; i++)
            {
                var date = currentDate.AddDays(i);
                var schedulings = getSchedules(user.UserId, date);
                if (schedulings != null && schedulings.Any())
                {
                    var schedulingList = new List<dynamic>();
                    foreach (var schedule in schedulings)
                    {
                        // Permission is checked per schedule, so a day whose results are all
                        // hidden gets no entry at all (see the check below).
                        if (Authorizer.Instance().Schedule_View(schedule))
                        {
                            var listItem = this._getScheduleListModel(schedule);
                            schedulingList.Add(listItem);
                        }
                    }
                    // Each i gives a distinct date, so Add never meets a duplicate key. Today is
                    // keyed by a fixed label instead of its date.
                    if (schedulingList.Any())
                        listSource.Add(i == 0 ? "今天" : date.Date.ToString("yyyy-MM-dd"), schedulingList);
                }
            }
            // The projection is lazy and is enumerated only when the JSON result is serialized.
            return listSource.Select(s => new
            {
                key = s.Key,
                schedules = s.Value
            });
        }

        /// <summary>
        /// 构造日程列表ViewModel
        /// </summary>
        /// <param name="schedule"></param>
        /// <returns></returns>
        private dynamic _getScheduleListModel(ScheduleEntity schedule)
        {
            // A lighter model than ScheduleDetail that carries only what a list row shows, plus
            // the shared permissions and urls.
            return new
            {
                scheduleId = schedule.Id,
                title = schedule.Name,
                charger = Brivivel.Core.MobileViewModelAdapter.GetUserViewModel(schedule.UserInCharge),
                date = schedule.DateTimeStart.ToLocalTime().ToString("yyyy/MM/dd HH:mm"),
                dateStr = schedule.DateTimeStart.ToLocalTime().ToString("MM/dd HH:mm"),
                dateEnd = schedule.DateTimeEnd.ToLocalTime().ToString("yyyy/MM/dd HH:mm"),
                dateEndStr = schedule.DateTimeEnd.ToLocalTime().ToString("MM/dd HH:mm"),
                permissions = this._getSchedulePermissions(schedule),
                urls = this._getScheduleUrls(schedule)
            };
        }

        /// <summary>
        /// 构造工作日程列表Permissons
        /// </summary>
        /// <param name="schedule"></param>
        /// <returns></returns>
        private dynamic _getSchedulePermissions(ScheduleEntity schedule)
        {
            // Edit and delete rights are checked by schedule id, separately from the view check
            // the callers already made.
            var user = UserContext.CurrentUser;
            return new
            {
                canEdit = Authorizer.Instance().Schedule_Edit(schedule.Id),
                canDelete = Authorizer.Instance().Schedule_Delete(schedule.Id)
            };
        }
        /// <summary>
        /// 构造工作日程列表Urls
        /// </summary>
        /// <param name="schedule"></param>
        /// <returns></returns>
        private dynamic _getScheduleUrls(ScheduleEntity schedule)
        {
            // Builds edit and delete URLs from the schedule id so the client needs no route
            // knowledge.
            return new
            {
                edit = SiteUrls.Instance().EditSchedule(schedule.Id),
                delete = SiteUrls.Instance().DeleteSchedule(schedule.Id)
            };
        }
        #endregion


    }
}
