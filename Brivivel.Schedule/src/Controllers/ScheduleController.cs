/*
 * Serves the schedule pages and their JSON endpoints: listing schedules for chosen people and
 * organisations, showing details, creating, editing, deleting, changing one property at a time,
 * and managing members and attachments. Posted data arrives as a ScheduleVM and is turned into a
 * ScheduleEntity by scheduleVMToSchedule, which stores times in UTC; scheduleToScheduleVM turns
 * them back to local time for the edit form. Actions that change or show an existing schedule
 * first ask Authorizer for permission, then call the injected services. Attachment ids live on the
 * entity as one comma-separated string, which the attachment actions split and rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core;
using Brivivel.Schedule.Models;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Reminder;
using Brivivel.Schedule.ViewModels;
using Brivivel.Schedule.Extensions;
using Newtonsoft.Json;
using Brivivel.Core.TenantTypes;

namespace Brivivel.Schedule.Controllers
{
    /// <summary>
    /// The class-level attribute puts every action behind the user authorization filter, so each
    /// action can read UserContext.CurrentUser.
    /// </summary>
    [Brivivel.Core.Security.Authorize.UserAuthorize]
    public class ScheduleController : Controller
    {
        /// <summary>
        /// The four services are public settable properties that nothing in this class assigns, so
        /// they must be set from outside before an action runs; a missing one fails with a null
        /// reference at its first use.
        /// </summary>
        public UserService userService { get; set; }

        public ReminderService reminderService { get; set; }

        public ScheduleService scheduleService { get; set; }

        public AttachmentService attachmentService { get; set; }

        /// <summary>
        /// 进入日程Index页面
        /// </summary>
        /// <returns></returns>
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// 获取用户之间的日程安排
        /// </summary>
        /// <param name="startDate">起始时间</param>
        /// <param name="endDate">截止时间</param>
        /// <param name="memberIds">用逗号分开的用于筛选的人员Id_UserId列表</param>
        /// <param name="orgIds">用逗号分开的用于筛选的组织Id列表</param>
        /// <returns></returns>
        public JsonResult GetSchedules(DateTime startDate, DateTime endDate, string memberIds, string orgIds)
        {
            // A null memberIds is treated as empty, and empty entries are dropped, so "3,,5,"
            // gives [3, 5]; a non-numeric entry makes Convert.ToInt64 throw.
            string[] strMemberIds = (memberIds ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<long> lstMemberIds = strMemberIds.Select(n => Convert.ToInt64(n)).ToList();

            if (!string.IsNullOrEmpty(orgIds))
            {
                string[] strOrgIds = orgIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                List<long> lstOrgIds = strOrgIds.Select(n => Convert.ToInt64(n)).ToList();

                foreach (long orgId in lstOrgIds)
                {
                    // Each organisation adds its members and those of its descendant teams; ids
                    // that repeat across organisations or the explicit list are not removed here.
                    lstMemberIds.AddRange(userService.GetTeamMemberIds(orgId, isIncludeDescendant: true));
                }
            }
            
            // One day is added to endDate so the last day counts in full: an endDate at midnight
            // becomes midnight of the following day. The current user's id is passed along with
            // the member list.
            var schedules = scheduleService.GetSchedules(lstMemberIds, startDate, endDate.AddDays(1), UserContext.CurrentUser.UserId);

            return Json(schedules);
        }

        /// <summary>
        /// 展示日程详细信息
        /// </summary>
        /// <param name="scheduleId">日程Id</param>
        /// <returns></returns>
        public ActionResult ScheduleDetail(long scheduleId)
        {
            ScheduleEntity schedule = scheduleService.GetSchedule(scheduleId);            

            // The loaded schedule goes straight to Schedule_View, before anything else reads its
            // fields.
            if (Authorizer.Instance().Schedule_View(schedule) == false)
            {
                return this.NoPermissionResult();
            }

            if (!string.IsNullOrEmpty(schedule.Attachment))
            {
                // Attachment holds ids such as "12,15"; empty pieces from stray commas are skipped
                // before conversion.
                string[] strAttIds = schedule.Attachment.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                IEnumerable<long> lstAttIds = strAttIds.Select(n => Convert.ToInt64(n));
                ViewBag.Attachments = attachmentService.Gets(lstAttIds);
            }

            ViewBag.CreatedUser = userService.GetUser(schedule.UserCreated);
            ViewBag.InChargeUser = userService.GetUser(schedule.UserInCharge);

            // The creator and the person in charge are left out because they are already passed on
            // their own through CreatedUser and InChargeUser; the remaining members become a JSON
            // string for the view.
            var members = userService.GetUsers(schedule.Members.Where(m => m.UserId != schedule.UserCreated && m.UserId != schedule.UserInCharge).Select(m => m.UserId).ToList())
                                                .Select(u => new
                                                {
                                                    UserId = u.UserId,
                                                    TrueName = u.TrueName,
                                                    ProfileUrl = SiteUrls.Instance().UserProfile(u.UserId),
                                                    MediumAvatarUrl = SiteUrls.Instance().UserAvatar(u.UserId, AvatarSizeType.Big),
                                                });
            ViewBag.GeneralMember = Newtonsoft.Json.JsonConvert.SerializeObject(members);

            // The reminder is looked up for the current user only, keyed by this schedule's id and
            // the schedule tenant type.
            ViewData["reminder"] = reminderService.Get(UserContext.CurrentUser.UserId, scheduleId, TenantTypeIds.Instance().Schedule());
            return View(schedule);
        }

        /// <summary>
        /// 进入创建新日程页面
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult CreateSchedule(DateTime? startDate, DateTime? endDate)
        {
            DateTime dt = DateTime.Now;
            // With no start given, the start moves to the next full hour: at 14:25:40, 60 - 25 =
            // 35 minutes are added, giving 15:00:40, since seconds are kept. At 14:00 the result
            // is 15:00.
            startDate = startDate ?? dt.AddMinutes(60 - dt.Minute);
            // With no end given, the end is one hour after the start, whether the start was
            // supplied or defaulted.
            endDate = endDate ?? startDate.Value.AddHours(1);

            var model = new ScheduleVM
            {
                DateTimeStart = startDate.Value,
                DateTimeEnd = endDate.Value,
                UserInCharge_UserId = UserContext.CurrentUser.UserId
            };

            return View(model);
        }

        /// <summary>
        /// 保存新建的日程
        /// </summary>
        /// <param name="scheduleVM"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult CreateSchedule(ScheduleVM scheduleVM, IEnumerable<long> memberIds_UserId = null, ReminderType reminderType = (ReminderType)(-1))
        {
            //1. 参数检查
            if (scheduleVM.DateTimeStart >= scheduleVM.DateTimeEnd)
            {
                return Json(new SystemMessageData(SystemMessageType.Hint, "起始时间必须早于截止时间"));
            }

            //2. 创建日程
            ScheduleEntity schedule = scheduleVMToSchedule(scheduleVM);

            try
            {
                // schedule.Id is read after this call to link the reminder to the new schedule.
                scheduleService.CreateSchedule(schedule, memberIds_UserId);

                // The default value -1 means no reminder was chosen; any other value creates one.
                if (!reminderType.Equals((ReminderType)(-1)))
                {
                    User user = UserContext.CurrentUser;
                    var reminder = new Core.Components.Reminder.Reminder
                    {
                        UserId = user.UserId,
                        ObjectId = schedule.Id,
                        TenantTypeId = TenantTypeIds.Instance().Schedule(),
                        DateRemind = schedule.DateTimeStart, //其实DateRemind不重要，在Remind那边会重新计算
                        Ahead = reminderType,
                        Period = schedule.IsRepeat ? (ReminderPeriod)schedule.RepeatType.Value : ReminderPeriod.None
                    };

                    reminderService.Create(reminder);
                }
            }
            catch (BusinessLogicException exp)
            {
                // Only BusinessLogicException becomes an error message; other exceptions leave the
                // action unhandled.
                return Json(new SystemMessageData(SystemMessageType.Error, "创建失败：" + exp.Message));
            }

            // The start time is returned in the "yyyy/MM/dd HH:mm" form as posted, before the UTC
            // conversion.
            return Json(new { status = SystemMessageType.Success, message = "创建成功", dtStart = scheduleVM.DateTimeStart.ToString("yyyy/MM/dd HH:mm") });
        }

        /// <summary>
        /// 删除日程
        /// </summary>
        /// <param name="scheduleId">日程Id</param>        
        /// <returns></returns>
        [HttpPost]
        public ActionResult DeleteSchedule(long scheduleId)
        {
            if (!Authorizer.Instance().Schedule_Delete(scheduleId))
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "您没有权限删除该日程"));
            }

            scheduleService.DeleteSchedule(scheduleId);
            return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
        }

        /// <summary>
        /// 进入编辑日程页面
        /// </summary>
        /// <param name="scheduleId">日程Id</param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult EditSchedule(long scheduleId)
        {
            // When permission is missing this GET action returns JSON rather than a page.
            if (!Authorizer.Instance().Schedule_Edit(scheduleId))
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "您没有权限编辑该日程"));
            }

            //1. 获取日程
            ScheduleEntity schedule = scheduleService.GetSchedule(scheduleId);

            //2. 转换Model
            ScheduleVM scheduleVM = scheduleToScheduleVM(schedule);
            

            // The form's general member list leaves out the creator and the person in charge,
            // matching what the detail page shows.
            ViewBag.GeneralMemberIds = scheduleService.GetScheduleMemberIds(scheduleId).Where(n => n != schedule.UserCreated && n != schedule.UserInCharge);

            // Editing reuses the create view, filled with the existing schedule.
            return View("CreateSchedule", scheduleVM);
        }

        /// <summary>
        /// 保存修改后的日程内容
        /// </summary>
        /// <param name="scheduleVM"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult EditSchedule(ScheduleVM scheduleVM, IEnumerable<long> memberIds_UserId = null)
        {
            // 权限检查
            if (!Authorizer.Instance().Schedule_Edit(scheduleVM.Id))
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "您没有权限编辑该日程"));
            }

            if (scheduleVM.DateTimeStart >= scheduleVM.DateTimeEnd)
            {
                return Json(new SystemMessageData(SystemMessageType.Hint, "起始时间必须早于截止时间"));
            }

            ScheduleEntity schedule = scheduleVMToSchedule(scheduleVM);

            try
            {
                // Any exception from the update becomes an error message; member changes below run
                // only after a successful update.
                scheduleService.UpdateSchedule(schedule, UserContext.CurrentUser.UserId);
            }
            catch (Exception exp)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "编辑失败：" + exp.Message));
            }

            // The posted list is synced to the stored members, always keeping the creator and the
            // person in charge. Example: stored {1,2,3}, creator 1, in charge 2, posted {4}: the
            // target is {4,1,2}, so 4 is added and 3 removed.
            var actualMemberIds = memberIds_UserId == null ? new List<long>() : memberIds_UserId.ToList();
            actualMemberIds.Add(schedule.UserCreated);
            actualMemberIds.Add(schedule.UserInCharge);
            actualMemberIds = actualMemberIds.Distinct().ToList();
            var existingIds = scheduleService.GetScheduleMemberIds(schedule.Id);
            //需要添加的人员
            var lstToAdd = actualMemberIds.Except(existingIds);
            //需要删除的人员
            var lstToDel = existingIds.Where(n => n != schedule.UserCreated).Except(actualMemberIds);
            scheduleService.AddMembers(schedule.Id, lstToAdd);
            foreach (var memberId in lstToDel)
            {
                scheduleService.RemoveMember(schedule.Id, memberId);
            }


            return Json(new SystemMessageData(SystemMessageType.Success, "编辑成功"));
        }

        /// <summary>
        /// 单属性编辑功能，用于拖拽后的更新
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult EditScheduleInLine(string propertyName)
        {
            // A null propertyName throws here, before anything is loaded.
            propertyName = propertyName.Trim();

            ScheduleEntity schedule = new ScheduleEntity();
            // UpdateModel fills a fresh entity from the posted values, so the request must carry
            // Id and the field named by propertyName.
            UpdateModel(schedule);
            // The stored schedule is loaded only to check that it exists and to ask for
            // permission; the new value comes from the bound entity.
            ScheduleEntity oldSchedule = scheduleService.GetSchedule(schedule.Id);
            if (oldSchedule == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "日程不存在"));
            }

            if (!Authorizer.Instance().Schedule_Edit(oldSchedule.Id))
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "您没有权限修改该日程"));
            }

            Type type = typeof(ScheduleEntity);
            // The property is matched by exact, case-sensitive name. An unknown name leaves prop
            // null, and the resulting exception inside the try below is returned as a failure
            // message.
            var prop = type.GetProperties().FirstOrDefault(n => n.Name == propertyName);
            try
            {
                scheduleService.UpdateSchedule<object>(schedule.Id, propertyName, prop.GetValue(schedule), UserContext.CurrentUser.UserId);
            }
            catch (Exception exp)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "修改失败：" + exp.Message));
            }

            string successMessage = "修改成功";
            // Only IsPrivate gets its own message, naming the new private or public state.
            if (propertyName == "IsPrivate")
            {
                successMessage = schedule.IsPrivate ? "已设置为私密日程" : "已设置为公开日程";
            }
            return Json(new SystemMessageData(SystemMessageType.Success, successMessage));
        }

        /// <summary>
        /// 添加参与人员
        /// </summary>
        /// <param name="scheduleId">日程</param>
        /// <param name="strMemberIds">用逗号分开的人员Id_UserId列表</param>
        /// <param name="strOrgIds">用逗号分开的组织Id列表</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult AddScheduleMembers(long scheduleId, string strMemberIds, string strOrgIds)
        {
            if (!Authorizer.Instance().Schedule_Edit(scheduleId))
            {
                // This action wraps its error under status, unlike the other actions, so the
                // caller reads it from that field.
                return Json(new
                {
                    status = new SystemMessageData(SystemMessageType.Error, "您没有权限添加该日程成员")
                });
            }

            //把选择的组织对应的用户Id找出来
            List<long> memberIds = new List<long>();

            if (!string.IsNullOrEmpty(strMemberIds))
            {
                memberIds.AddRange(strMemberIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(n => Convert.ToInt64(n)));
            }
            if (!string.IsNullOrEmpty(strOrgIds))
            {
                string[] strOrgIds_split = strOrgIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                IEnumerable<long> orgIds = strOrgIds_split.Select(n => Convert.ToInt64(n));
                foreach (long orgId in orgIds)
                {
                    memberIds.AddRange(userService.GetTeamMemberIds(orgId, isIncludeDescendant: true));
                }
            }

            // AddMembers runs only when at least one id was collected; duplicates pass through.
            if (memberIds.Any())
            {
                scheduleService.AddMembers(scheduleId, memberIds);
            }

            // User details are returned for every requested id so the page can show them.
            var newMemberInfo = userService.GetUsers(memberIds).Select(u =>
                            new
                            {
                                UserId = u.UserId,
                                TrueName = u.TrueName,
                                ProfileUrl = SiteUrls.Instance().UserProfile(u.UserId),
                                MediumAvatarUrl = SiteUrls.Instance().UserAvatar(u.UserId, AvatarSizeType.Big),
                            });
            return Json(new
            {
                status = new SystemMessageData(SystemMessageType.Success, "添加成功"),
                users = newMemberInfo
            });
        }

        public ActionResult AddAttachments(long scheduleId, string attachmentIds)
        {
            if (!Authorizer.Instance().Schedule_Edit(scheduleId))
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "您没有权限添加该日程附件"));
            }

            try
            {
                // The ids are parsed inside the try so that a null or non-numeric list returns
                // "添加失败" before the schedule is touched.
                string[] strAttIds = attachmentIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                IEnumerable<long> lstAttIds = strAttIds.Select(n => Convert.ToInt64(n)).ToList();
            }
            catch (Exception)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "添加失败"));
            }

            ScheduleEntity schedule = scheduleService.GetSchedule(scheduleId);
            string att = schedule.Attachment ?? "";
            // Outer commas are trimmed before joining: stored ",5,6," plus "7,8" gives "5,6,7,8".
            // With nothing stored the result starts with a comma, ",7,8", which the split
            // elsewhere skips. Ids already present are not checked.
            att = att.Trim(new char[] { ',' }) + "," + attachmentIds.Trim(new char[] { ',' });
            scheduleService.UpdateSchedule(schedule.Id, "Attachment", att, UserContext.CurrentUser.UserId);

            return Json(new SystemMessageData(SystemMessageType.Success, "添加成功"));
        }

        public ActionResult DeleteAttachment(long scheduleId, string attachmentId)
        {
            if (!Authorizer.Instance().Schedule_Edit(scheduleId))
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "您没有权限删除该日程附件"));
            }

            ScheduleEntity schedule = scheduleService.GetSchedule(scheduleId);
            // Ids are compared as text, so "07" does not remove "7", and every copy of a matching
            // id is removed.
            var lstAttIds = schedule.Attachment.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Where(n => n != attachmentId);
            schedule.Attachment = string.Join(",", lstAttIds);
            scheduleService.UpdateSchedule(schedule.Id, "Attachment", schedule.Attachment, UserContext.CurrentUser.UserId);

            return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
        }

        public ActionResult RemoveMember(long scheduleId, long memberId)
        {
            if (!Authorizer.Instance().Schedule_Edit(scheduleId))
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "您没有权限移除日程成员"));
            }

            // The member is removed by id once edit permission holds.
            scheduleService.RemoveMember(scheduleId, memberId);
            return Json(new SystemMessageData(SystemMessageType.Success, "移除成功"));
        }

        #region 功能方法

        /// <summary>
        /// 将视图模型转化为实体
        /// </summary>
        /// <param name="scheduleVM"></param>
        /// <returns></returns>
        private ScheduleEntity scheduleVMToSchedule(ScheduleVM scheduleVM)
        {
            long loginId = UserContext.CurrentUser.UserId;           

            // For an existing schedule the stored entity is loaded and overwritten, so fields the
            // form does not carry, such as UserCreated and Attachment, keep their stored values.
            ScheduleEntity schedule = scheduleVM.Id > 0 ? scheduleService.GetSchedule(scheduleVM.Id) : new ScheduleEntity();
            schedule.Id = scheduleVM.Id;
            schedule.Name = scheduleVM.Name;
            schedule.Address = scheduleVM.Address;
            // Times are stored in UTC; scheduleToScheduleVM converts them back with ToLocalTime.
            schedule.DateTimeEnd = scheduleVM.DateTimeEnd.ToUniversalTime();
            schedule.DateTimeStart = scheduleVM.DateTimeStart.ToUniversalTime();
            schedule.Description = scheduleVM.Description;
            schedule.IsAllday = scheduleVM.IsAllday.HasValue && scheduleVM.IsAllday.Value;
            schedule.IsRepeat = scheduleVM.IsRepeat.HasValue && scheduleVM.IsRepeat.Value;
            schedule.RepeatType = scheduleVM.RepeatType;
            schedule.RepeatEndType = RepeatEndType.Never;
            schedule.UserInCharge = scheduleVM.UserInCharge_UserId != 0 ? scheduleVM.UserInCharge_UserId : schedule.UserCreated;
            schedule.IsPrivate = scheduleVM.IsPrivate.HasValue && scheduleVM.IsPrivate.Value;

            //新建
            if (scheduleVM.Id <= 0)
            {
                // Only a new schedule gets the current user as creator.
                schedule.UserCreated = loginId;
            }

            //是否循环
            if (schedule.IsRepeat)
            {
                schedule.RepeatType = scheduleVM.RepeatType;
                schedule.RepeatEndType = RepeatEndType.Never;
                // The repeat interval is always 1.
                schedule.RepeatInterval = 1;

                if (schedule.RepeatType == RepeatType.Week)
                {
                    // Builds a one-bit weekday mask with Monday as bit 0, based on the local start
                    // day: Sunday (0) gives (0+6)%7 = 6 and mask 64, Monday (1) gives 0 and mask
                    // 1, Wednesday (3) gives 2 and mask 4.
                    int index = ((int)scheduleVM.DateTimeStart.DayOfWeek + 6) % 7;
                    schedule.RepeatWeekDay = Convert.ToInt32(Math.Pow(2, index));
                }
            }

            return schedule;
        }

        /// <summary>
        /// 数据库实体转换为视图模型
        /// </summary>
        /// <param name="schedule"></param>
        /// <returns></returns>
        private ScheduleVM scheduleToScheduleVM(ScheduleEntity schedule)
        {
            // The weekday mask and interval are not copied; scheduleVMToSchedule works them out
            // again on save.
            ScheduleVM scheduleVM = new ScheduleVM();
            scheduleVM.Id = schedule.Id;
            scheduleVM.Name = schedule.Name;
            scheduleVM.Address = schedule.Address;
            scheduleVM.DateTimeEnd = schedule.DateTimeEnd.ToLocalTime();
            scheduleVM.DateTimeStart = schedule.DateTimeStart.ToLocalTime();
            scheduleVM.Description = schedule.Description;
            scheduleVM.IsAllday = schedule.IsAllday;
            scheduleVM.IsRepeat = schedule.IsRepeat;
            scheduleVM.RepeatType = schedule.RepeatType;
            scheduleVM.RepeatEndType = schedule.RepeatEndType;
            scheduleVM.UserCreated = schedule.UserCreated;
            scheduleVM.UserInCharge_UserId = schedule.UserInCharge;
            scheduleVM.IsPrivate = schedule.IsPrivate;

            return scheduleVM;
        }
        #endregion
    }
}
