/*
 * Serves the task pages of an MVC site: GET actions render calendar, list and detail views, and
 * POST actions change one task and mostly answer with a JSON SystemMessageData. Nearly every
 * action takes the signed-in user from UserContext.CurrentUser and loads data or the task through
 * taskService. Most write actions then ask Authorizer.Instance() whether that user may view,
 * create, update, start, finish, delete or reassign before calling the matching taskService
 * method. The service properties are the shared state. _Edit reconciles partner and onlooker lists
 * through two private helpers that diff the stored records against the submitted ids.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Comments;
using Brivivel.Core.Components.Reminder;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Security.Authorize;
using Brivivel.Database.Paging;
using Brivivel.Task.Extensions;
using Brivivel.Task.Models;
using Brivivel.Task.Services;
using Brivivel.Task.ViewModels;
using Brivivel.UI.Widgets;
using Brivivel.Core.TenantTypes;
using System;
using System.Web.Mvc;
using Brivivel.Core.Components.Organizations;
using System.Linq;
using System.Collections.Generic;

namespace Brivivel.Task.Controllers
{
    [UserAuthorize]
    public class TaskController:Controller
    {
        /// <summary>
        /// No constructor assigns this or the other service properties, so they must be filled
        /// through the public setters before any action runs. An action reached before that throws
        /// NullReferenceException on its first service call.
        /// </summary>
        public UserService userService { get; set; }

        public TaskService taskService { get; set; }

        public CommentService commentService { get; set; }

        public ReminderService reminderService { get; set; }

        public AttachmentService attachmentService { get; set; }

        public TenantTypeService tenantTypeService { get; set; }

        public OrganizationService organizationService { get; set; }

        public ActionResult UserCalendarTasks()
        {
            return View();
        }

        /// <summary>
        /// Lists the current user's tasks for one day, using today when no date is given.
        /// ViewData["date"] keeps the raw argument, so the view sees null rather than DateTime.Now
        /// and must handle that case itself.
        /// </summary>
        public ActionResult _UserCalendarTaskPanel(DateTime? date)
        {
            User user = UserContext.CurrentUser;
            var tasks = taskService.GetUserTasks(user.UserId, date ?? DateTime.Now);
            ViewData["date"] = date;
            return View(tasks);
        }

        public ActionResult TeamCalendarTasks()
        {
            return View();
        }

        /// <summary>
        /// Builds the team calendar from two queries for the same date, today when none is given:
        /// the juniors' tasks for that day and the week statistics. As in the user panel,
        /// ViewData["date"] holds the possibly null argument.
        /// </summary>
        public ActionResult _TeamCalendarTaskPanel(DateTime? date)
        {
            User user = UserContext.CurrentUser;
            var juniorTaskGroup = taskService.GetJuniorTasks(user.UserId,date??DateTime.Now);
            var statistics = taskService.GetTeamTaskWeekStatistics(user.UserId, date ?? DateTime.Now);
            ViewData["statistics"] = statistics;
            ViewData["date"] = date;
            return View(juniorTaskGroup);
        }

        public ActionResult _UserOverdueTasks(long userId)
        {
            // Only the user's own overdue list is served; any other userId gets the no-permission
            // result before the service is queried.
            if (userId != UserContext.CurrentUser.UserId)
            {
                return this.NoPermissionResult();
            }
            var taskGroup = taskService.GetOverdueTasks(userId);
            return View(taskGroup);
        }

        public ActionResult WorkOverview()
        {
            return View();
        }

        /// <summary>
        /// Page size is fixed at 10 here and in _ViewedTasks, and pageIndex starts at 1. keyword
        /// and status are passed through unchanged, null included.
        /// </summary>
        public ActionResult _PartneredTasks(string keyword, TaskStatus? status, int pageIndex = 1)
        {
            User user = UserContext.CurrentUser;

            PagingDataSet<TaskEntity> partneredTasks = 
                taskService.GetUserTasks(user.UserId, status, keyword, 10, pageIndex);

            return View(partneredTasks);
        }

        public ActionResult _ViewedTasks(string keyword, TaskStatus? status, int pageIndex = 1)
        {
            User user = UserContext.CurrentUser;

            PagingDataSet<TaskEntity> viewedTasks =
                taskService.GetOnlookingTasks(user.UserId, status, keyword, 10, pageIndex);

            // Reuses the _PartneredTasks view, so this action has to keep handing that view a
            // PagingDataSet<TaskEntity>.
            return View("_PartneredTasks", viewedTasks);
        }

        public ActionResult _TeamTaskList(string keyword, TaskStatus? status)
        {
            User user = UserContext.CurrentUser;

            // No paging here: the junior task query takes only the user, status and keyword.
            var taskData = taskService.GetJuniorTasks(user.UserId, status, keyword);

            return View(taskData);
        }

        public ActionResult _OrganizationTaskList(string keyword, TaskStatus? status)
        {
            User user = UserContext.CurrentUser;

            var taskData = taskService.GetSubordinateTasks(user.UserId, status, keyword);

            // Subordinate tasks render through the _TeamTaskList view, so GetSubordinateTasks must
            // yield a model that view accepts.
            return View("_TeamTaskList", taskData);
        }

        /// <summary>
        /// ChildActionOnly lets this action be rendered only from another view through Html.Action
        /// or RenderAction; a direct request to its URL is refused.
        /// </summary>
        [ChildActionOnly]
        [Widget("TaskSchedule","任务日程" )]
        public ActionResult _TaskSchedule()
        {
            return View();
        }

        public ActionResult _TaskScheduleStatistic(DateTime date)
        {
            User user = UserContext.CurrentUser;
            // Returns only a count for the given date, as JSON. AllowGet is required because MVC
            // otherwise refuses to send JSON in answer to a GET request.
            int tasksCount = taskService.GetTasksCount(user.UserId, date);
            return Json(new { tasksCount = tasksCount }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult TenantCalendarTasks(long tenantId, string tenantTypeId)
        {
            // The ids are handed to the view together with the tenant's name, URL and logo, each
            // looked up separately by tenant type id and tenant id.
            ViewData["tenantId"] = tenantId;
            ViewData["tenantTypeId"] = tenantTypeId;

            ViewData["teamName"] = tenantTypeService.GetTenantName(tenantTypeId, tenantId);
            ViewData["teamUrl"] = tenantTypeService.GetTenantUrl(tenantTypeId, tenantId);
            ViewData["teamLogo"] = tenantTypeService.GetTenantLogo(tenantTypeId, tenantId);

            return View();
        }

        public ActionResult _TenantCalendarTaskPanel(long tenantId, string tenantTypeId, DateTime? date)
        {
            User user = UserContext.CurrentUser;

            // Member tasks are fetched by tenantId alone, while the statistics also take
            // tenantTypeId. Both use the same date, defaulting to now, and the result renders
            // through the team calendar panel view.
            var orgTaskGroup = taskService.GetOrgMemberTasks(tenantId, date ?? DateTime.Now);
            var statistics = taskService.GetTenantTaskWeekStatistics(tenantId, tenantTypeId, date ?? DateTime.Now);
            ViewData["statistics"] = statistics;

            ViewData["date"] = date;

            return View("_TeamCalendarTaskPanel",orgTaskGroup);
        }

        /// <summary>
        /// Same ViewData setup as TenantCalendarTasks; only the returned view differs.
        /// </summary>
        public ActionResult TenantListTasks(long tenantId, string tenantTypeId)
        {
            ViewData["tenantId"] = tenantId;
            ViewData["tenantTypeId"] = tenantTypeId;

            ViewData["teamName"] = tenantTypeService.GetTenantName(tenantTypeId, tenantId);
            ViewData["teamUrl"] = tenantTypeService.GetTenantUrl(tenantTypeId, tenantId);
            ViewData["teamLogo"] = tenantTypeService.GetTenantLogo(tenantTypeId, tenantId);

            return View();
        }

        public ActionResult _TenantListTasks(long tenantId, string tenantTypeId, TaskStatus? status, int pageSize = 10, int pageIndex = 1)
        {
            // Unlike _PartneredTasks, this action takes no keyword and passes null in its place.
            // pageSize is set by the caller here, defaulting to 10, and the result shares the
            // _PartneredTasks view.
            var data = taskService.GetTenantTasks(tenantId, tenantTypeId, status, null, pageSize, pageIndex);

            return View("_PartneredTasks", data);
        }

        public ActionResult _UserTasksInTenant(long tenantId, string tenantTypeId, TaskStatus? status, int pageSize = 10, int pageIndex = 1)
        {
            User user = UserContext.CurrentUser;

            // Narrows the list to the current user's tasks inside one tenant, with the same paging
            // defaults and shared view as _TenantListTasks.
            var data = taskService.GetUserTasks(user.UserId, tenantId, tenantTypeId, status, null, pageSize, pageIndex);

            return View("_PartneredTasks", data);
        }


        /// <summary>
        /// Order matters: a missing task yields 404 before any permission check, and the receipt is
        /// written only after view permission passes.
        /// </summary>
        public ActionResult _Detail(long taskId)
        {
            TaskEntity task = taskService.Get(taskId);
            if (task == null)
            {
                return HttpNotFound("没有找到指定任务");
            }

            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Task_View(task, user.UserId))
            {
                return this.NoPermissionResult();
            }

            //记录当前查看用户的回执状态
            if (taskService.IsMember(user.UserId, task.Id) && !taskService.HasReceipted(user.UserId, taskId))
            {
                // A member opening the task for the first time is receipted, with the current user
                // as both the member and the operator. Later views, and views by non-members, skip
                // this, so repeated opens write nothing.
                taskService.Receipt(user.UserId, taskId, user.UserId);
            }

            // The comment count is keyed by the task id together with the task tenant type id from
            // TenantTypeIds.
            ViewBag.CommentCount = commentService.GetCommentCount(taskId, TenantTypeIds.Instance().Task());

            // The task is read again instead of reusing the local copy, so the view gets whatever
            // the service returns after the receipt call.
            return View(taskService.Get(taskId));
        }

        /// <summary>
        /// The owner defaults to the current user when no ownerId is given, and creation rights are
        /// checked against that owner and the tenant type. The form is prefilled with the current
        /// user in charge and a start of dateToStart or now. inDialog only switches to the
        /// _CreateInDialog view with the same model.
        /// </summary>
        public ActionResult _Create(long? ownerId, string tenantTypeId, bool inDialog = false, DateTime? dateToStart = null)
        {
            User user = UserContext.CurrentUser;
            ownerId = ownerId ?? user.UserId;

            if (!Authorizer.Instance().Task_Create(ownerId.Value, tenantTypeId, user.UserId))
            {
                return this.NoPermissionResult();
            }

            TaskVM model = new TaskVM()
            {
                OwnerId = ownerId.Value
                ,TenantTypeId = tenantTypeId
                ,UserIncharge_UserId = user.UserId
                ,UserIncharge_TrueName = user.TrueName
                ,DateToStart = dateToStart??DateTime.Now
            };

            if (inDialog)
            {
                return View("_CreateInDialog", model);
            }
            return View(model);
        }

        [HttpPost]
        public ActionResult _Create(TaskVM vm)
        {
            User user = UserContext.CurrentUser;
            // Permission is checked again from the posted OwnerId and TenantTypeId, since the
            // posted form can carry values other than those the GET action checked.
            if (!Authorizer.Instance().Task_Create(vm.OwnerId, vm.TenantTypeId, user.UserId))
            {
                return this.NoPermissionResult();
            }

            // A finish date is optional. When present it may equal the start but not precede it: a
            // start of 10:00 with a finish of 09:30 is rejected. Both values are compared as
            // posted, with no time-zone conversion.
            if (vm.DateToFinish!=null)
            {
                if (vm.DateToFinish.Value < vm.DateToStart)
                {
                    return Json(new SystemMessageData(SystemMessageType.Exception, "截止时间必须在开始时间之后"));
                }
            }

            // The creator is stamped after mapping from the view model, and then the task is
            // saved. AddPartners and AddOnlookers read task.Id after Create, so they have to stay
            // below it.
            TaskEntity task = vm.AsModel();
            task.UserCreated = user.UserId;
            taskService.Create(task);

            taskService.AddPartners(vm.PartnerIds_UserId, task.Id, user.UserId);
            taskService.AddOnlookers(vm.ViewerIds_UserId, task.Id, user.UserId);

            return Json(new SystemMessageData(SystemMessageType.Succeed, "创建成功"));
        }

        [HttpPost]
        public ActionResult _Delete(long taskId)
        {
            // A missing task gets a JSON exception message here rather than the 404 that _Detail
            // returns. Delete rights are checked on the loaded entity.
            TaskEntity task = taskService.Get(taskId);
            if (task == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到要操作的任务"));
            }

            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Task_Delete(task, user.UserId))
            {
                return this.NoPermissionResult();
            }

            taskService.Delete(task);
            return Json(new SystemMessageData(SystemMessageType.Succeed, "删除成功"));
        }

        [HttpPost]
        public ActionResult _Edit(TaskEM em)
        {
            // Name and dates are copied onto the loaded entity and saved with one Update. The edit
            // model's dates are stored as UTC, which matches the ToLocalTime conversions in the
            // single-field date actions.
            User user = UserContext.CurrentUser;
            TaskEntity task = taskService.Get(em.Id);

            if (!Authorizer.Instance().Task_Update(task, user.UserId))
            {
                return this.NoPermissionResult();
            }

            task.Name = em.Name;
            task.DateToStart = em.DateToStart.ToUniversalTime();
            task.DateToFinish = em.DateToFinish != null ? em.DateToFinish.Value.ToUniversalTime() : (DateTime?)null;
            taskService.Update(task, user.UserId);

            // The description goes through its own service call and only when it differs from the
            // stored text. The controller never assigns task.Description before this comparison,
            // so the comparison is against the loaded value.
            if (em.Description != task.Description)
            {
                taskService.UpdateDescription(em.Description, task, user.UserId);
            }

            // Reassignment needs both a changed manager and the separate ChangeManager right.
            // Without that right the manager change is skipped silently, while the other edits
            // still go through and the action reports success.
            if (em.ManagerId != task.UserIncharge && Authorizer.Instance().Task_ChangeManager(task, user.UserId))
            {
                taskService.UpdateUserIncharge(task.Id,task.UserIncharge,em.ManagerId,user.UserId);
            }

            // Partners are reconciled against the stored list first, then onlookers. An empty or
            // null list removes every existing member of that kind.
            _changeTaskPartners(task, em.PartnerIds);
            _changeTaskOnlookerIds(task, em.OnlookerIds);

            return Json(new SystemMessageData(SystemMessageType.Succeed));
        }

        [HttpPost]
        public ActionResult _UpdateName(long taskId, string value)
        {
            // Empty or null names are refused before any lookup. An unchanged name returns success
            // at once, with no permission check and no write.
            if (string.IsNullOrEmpty(value))
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "更新失败"));
            }

            TaskEntity task = taskService.Get(taskId);
            if (task == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到要操作的任务"));
            }

            if (task.Name == value)
            {
                return Json(new SystemMessageData(SystemMessageType.Succeed));
            }

            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Task_Update(task, user.UserId))
            {
                return this.NoPermissionResult();
            }

            taskService.UpdateName(value, task, user.UserId);
            return Json(new SystemMessageData(SystemMessageType.Succeed, "更新成功"));
        }

        [HttpPost]
        public ActionResult _UpdateDescription(long taskId, string value)
        {
            TaskEntity task = taskService.Get(taskId);
            if (task == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到要操作的任务"));
            }

            // Null and empty descriptions count as equal here, so a stored null with a posted ""
            // is a no-op success. The next check covers any other identical text.
            if (string.IsNullOrEmpty(task.Description) && string.IsNullOrEmpty(value))
            {
                return Json(new SystemMessageData(SystemMessageType.Succeed));
            }

            if (task.Description == value)
            {
                return Json(new SystemMessageData(SystemMessageType.Succeed));
            }

            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Task_Update(task, user.UserId))
            {
                return this.NoPermissionResult();
            }

            taskService.UpdateDescription(value, task, user.UserId);
            return Json(new SystemMessageData(SystemMessageType.Succeed));
        }

        [HttpPost]
        public ActionResult _UpdatePrivateStatus(long taskId,bool isPrivate)
        {
            TaskEntity task = taskService.Get(taskId);
            if (task == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到要操作的任务"));
            }

            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Task_Update(task, user.UserId))
            {
                return this.NoPermissionResult();
            }

            // The response's result is the inverse of isPrivate, so isPrivate=true gives
            // {result:false}. It is a bare object, not a SystemMessageData.
            taskService.UpdatePrivateStatus(isPrivate, task, user.UserId);

            return Json(new { result = !isPrivate });
        }

        [HttpPost]
        public ActionResult _UpdateDateToStart(long taskId, DateTime dateToStart)
        {
            TaskEntity task = taskService.Get(taskId);
            if (task == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到要操作的任务"));
            }
            // Stored dates are UTC, so the finish date is shifted to local time before it is
            // compared with the posted start. For example, a finish stored as 02:00 UTC in a UTC+8
            // zone is 10:00 local, so a start of 11:00 is rejected.
            if (task.DateToFinish != null)
            {
                if (task.DateToFinish.Value.ToLocalTime() < dateToStart)
                {
                    return Json(new SystemMessageData(SystemMessageType.Exception, "开始时间必须在截止时间之前"));
                }
            }
            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Task_Update(task, user.UserId))
            {
                return this.NoPermissionResult();
            }

            taskService.UpdateDateToStart(dateToStart, task, user.UserId);

            return Json(new SystemMessageData(SystemMessageType.Succeed, "更新成功"));
        }

        [HttpPost]
        public ActionResult _UpdateDateToFinish(long taskId, DateTime dateToFinish)
        {
            TaskEntity task = taskService.Get(taskId);
            if (task == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到要操作的任务"));
            }
            // The same conversion runs the other way: the stored start becomes local time before
            // the comparison. Equal times pass, and only a finish before the start is refused.
            if (dateToFinish < task.DateToStart.ToLocalTime())
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "截止时间必须在开始时间之后"));
            }
            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Task_Update(task, user.UserId))
            {
                return this.NoPermissionResult();
            }

            taskService.UpdateDateToFinish(dateToFinish, task, user.UserId);
            return Json(new SystemMessageData(SystemMessageType.Succeed, "更新成功"));
        }

        [HttpPost]
        public ActionResult _UpdateWorkingHours(long taskId,float hours)
        {
            TaskEntity task = taskService.Get(taskId);
            if (task == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到要操作的任务"));
            }

            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Task_Update(task, user.UserId))
            {
                return this.NoPermissionResult();
            }

            // Sets the hours for the task as a whole; hours for a single member go through the
            // four-argument UpdateWorkingHours in _UpdateUserWorkingHours.
            taskService.UpdateWorkingHours(hours, task, user.UserId);
            return Json(new SystemMessageData(SystemMessageType.Succeed, "更新成功"));
        }

        public ActionResult _Start(long taskId)
        {
            TaskEntity task = taskService.Get(taskId);
            if (task == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到要操作的任务"));
            }

            // Only the Started status is rejected as a repeat. Every other status, Finished
            // included, continues to the Start permission check.
            if (task.Status == TaskStatus.Started)
            {
                return Json(new SystemMessageData(SystemMessageType.Warning, "任务已提交，请勿重复操作"));
            }

            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Task_Start(task, user.UserId))
            {
                return this.NoPermissionResult();
            }

            taskService.Start(task, user.UserId);

            return Json(new SystemMessageData(SystemMessageType.Succeed, "操作成功"));
        }

        public ActionResult _Submit(long taskId)
        {
            TaskEntity task = taskService.Get(taskId);
            if (task == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到要操作的任务"));
            }

            // Repeats are detected by the Pending status. Submitting is governed by the general
            // update right rather than a dedicated one.
            if (task.Status == TaskStatus.Pending)
            {
                return Json(new SystemMessageData(SystemMessageType.Warning, "任务已提交，请勿重复操作"));
            }

            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Task_Update(task, user.UserId))
            {
                return this.NoPermissionResult();
            }

            taskService.Submit(task, user.UserId);

            return Json(new SystemMessageData(SystemMessageType.Succeed, "操作成功"));
        }

        [HttpPost]
        public ActionResult _Finish(long taskId)
        {
            TaskEntity task = taskService.Get(taskId);
            if (task == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到要操作的任务"));
            }

            // Only a task that is already Finished is stopped with a warning; finishing otherwise
            // needs the Finish right.
            if (task.Status == TaskStatus.Finished)
            {
                return Json(new SystemMessageData(SystemMessageType.Warning, "任务已完成，请勿重复操作"));
            }

            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Task_Finish(task, user.UserId))
            {
                return this.NoPermissionResult();
            }

            taskService.Finish(task, user.UserId);

            return Json(new SystemMessageData(SystemMessageType.Succeed, "操作成功"));
        }

        [HttpPost]
        public ActionResult _UploadTaskAttachments(long taskId, string attachmentIds)
        {
            if (string.IsNullOrEmpty(attachmentIds))
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "未选择任何附件"));
            }

            // Ids arrive as one comma-separated string, so "12,15" becomes 12 and 15. Select is
            // lazy, so parsing happens only when the service enumerates the sequence. An empty
            // piece, such as the one left by "12,", throws FormatException at that point.
            string[] aids = attachmentIds.Split(new char[] { ',' });
            IEnumerable<long> uploadedAttachments = aids.Select(n => Convert.ToInt64(n));
            if (uploadedAttachments == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "未选择任何附件"));
            }

            TaskEntity task = taskService.Get(taskId);
            if (task == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到要操作的任务"));
            }

            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Task_Update(task, user.UserId))
            {
                return this.NoPermissionResult();
            }

            taskService.UploadAttachments(uploadedAttachments, task, user.UserId);

            return Json(new SystemMessageData(SystemMessageType.Succeed, "操作成功"));
        }

        public ActionResult _RemoveTaskAttachment(long taskId, long attachmentId)
        {
            // The attachment is looked up only to confirm that it exists; the removal itself goes
            // by id through taskService for this task.
            Attachment attachment = attachmentService.Get(attachmentId);
            if (attachment == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到要移除的附件"));
            }

            TaskEntity task = taskService.Get(taskId);
            if (task == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到要操作的任务"));
            }

            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Task_Update(task, user.UserId))
            {
                return this.NoPermissionResult();
            }

            taskService.RemoveAttachment(attachmentId, task, user.UserId);

            return Json(new SystemMessageData(SystemMessageType.Succeed, "移除成功"));
        }

        [HttpPost]
        public ActionResult _UpdateUserIncharge(long taskId, long userIncharge)
        {
            // The new person in charge must be an existing user. The task's current UserIncharge
            // is passed along as the previous value.
            User incharge = userService.GetUser(userIncharge);
            if (incharge == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到变更后的负责人"));
            }

            TaskEntity task = taskService.Get(taskId);
            if (task == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到要操作的任务"));
            }

            User user = UserContext.CurrentUser;
            // Reassignment uses the ChangeManager right, not the general update right used by most
            // other single-field actions.
            if (!Authorizer.Instance().Task_ChangeManager(task, user.UserId))
            {
                return this.NoPermissionResult();
            }

            taskService.UpdateUserIncharge(taskId,task.UserIncharge, userIncharge, user.UserId);

            return Json(new SystemMessageData(SystemMessageType.Succeed));
        }

        [HttpPost]
        public ActionResult _AddPartners(long taskId, string memberIds)
        {
            if (string.IsNullOrEmpty(memberIds))
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "请选择要添加的参与人"));
            }

            // Parsing is lazy here as for attachment ids: a value such as "3,,4" fails with
            // FormatException only when AddPartners enumerates it, which is after the task and
            // permission checks.
            string[] mids = memberIds.Split(new char[] { ',' });
            IEnumerable<long> members = mids.Select(n => Convert.ToInt64(n));
            if (members == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "请选择要添加的参与人"));
            }

            TaskEntity task = taskService.Get(taskId);
            if (task == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到要操作的任务"));
            }

            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Task_Update(task, user.UserId))
            {
                return this.NoPermissionResult();
            }

            // AddPartners receives the parsed ids as they are, so ids that already partner the
            // task are passed through too. Unlike _Edit, there is no diff against the stored
            // records.
            taskService.AddPartners(members, task.Id, user.UserId);

            return Json(new Brivivel.Core.SystemMessageData(SystemMessageType.Succeed));
        }

        [HttpPost]
        public ActionResult _AddViewers(long taskId, string memberIds)
        {
            if (string.IsNullOrEmpty(memberIds))
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "请选择要添加的旁观者"));
            }

            // Viewers are stored as onlookers; the flow mirrors _AddPartners, with the update
            // right required.
            string[] mids = memberIds.Split(new char[] { ',' });
            IEnumerable<long> members = mids.Select(n => Convert.ToInt64(n));
            if (members == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "请选择要添加的旁观者"));
            }

            TaskEntity task = taskService.Get(taskId);
            if (task == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到要操作的任务"));
            }

            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Task_Update(task, user.UserId))
            {
                return this.NoPermissionResult();
            }

            taskService.AddOnlookers(members, task.Id, user.UserId);

            return Json(new SystemMessageData(SystemMessageType.Succeed));
        }

        [HttpPost]
        public ActionResult _RemovePartner(long taskId, long memberId)
        {
            // The member must exist as a user before removal. This action does not check that they
            // are a partner of the task.
            User member = userService.GetUser(memberId);
            if (member == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到要移除的成员"));
            }

            TaskEntity task = taskService.Get(taskId);
            if (task == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到要操作的任务"));
            }

            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Task_Update(task, user.UserId))
            {
                return this.NoPermissionResult();
            }

            taskService.RemovePartner(memberId, taskId, user.UserId);

            return Json(new SystemMessageData(SystemMessageType.Succeed, "操作成功"));
        }

        [HttpPost]
        public ActionResult _RemoveViewer(long taskId, long memberId)
        {
            // The same existence check applies here, and removal goes through RemoveOnlooker.
            User member = userService.GetUser(memberId);
            if (member == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到要移除的成员"));
            }

            TaskEntity task = taskService.Get(taskId);
            if (task == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到要操作的任务"));
            }

            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Task_Update(task, user.UserId))
            {
                return this.NoPermissionResult();
            }

            taskService.RemoveOnlooker(memberId, taskId, user.UserId);

            return Json(new SystemMessageData(SystemMessageType.Succeed, "移除成功"));
        }

        [HttpPost]
        public ActionResult _UpdateUserWorkingHours(long taskId, long memberId, float hours)
        {
            // Records hours for one member of the task. The member must exist, and the operator
            // needs the task update right.
            User member = userService.GetUser(memberId);
            if (member == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到相关成员"));
            }

            TaskEntity task = taskService.Get(taskId);
            if (task == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Exception, "没有找到要操作的任务"));
            }

            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Task_Update(task, user.UserId))
            {
                return this.NoPermissionResult();
            }

            taskService.UpdateWorkingHours(taskId,memberId, hours, user.UserId);

            return Json(new SystemMessageData(SystemMessageType.Succeed, "更新成功"));
        }

        [HttpPost]
        public ActionResult _Quit(long taskId)
        {
            // Removes the current user from the loaded task through Quit and reports success once
            // that call returns.
            User user = UserContext.CurrentUser;
            TaskEntity task = taskService.Get(taskId);

            taskService.Quit(user.UserId, task);

            return Json(new SystemMessageData(SystemMessageType.Succeed, "您已成功退出任务"));
        }

        /// <summary>
        /// Diffs the stored partner records against the posted ids. For example, stored {1,2,3} and
        /// posted {2,4} adds 4 and then removes 1 and 3, leaving 2 untouched. Except yields
        /// distinct values, so a duplicate posted id is added once. When nothing is stored yet, the
        /// posted ids go straight to AddPartners, null included.
        /// </summary>
        private void _changeTaskPartners(TaskEntity task, IEnumerable<long> partnerIds)
        {
            User operatingUser = UserContext.CurrentUser;
            var existingPartnerRecords = taskService.GetPartnerRecords(task.Id);
            if (existingPartnerRecords != null && existingPartnerRecords.Any())
            {
                // This is a lazy projection of the fetched records, so each Except below
                // enumerates it again.
                var existingPartnerIds = existingPartnerRecords.Select(r => r.UserId);
                if (partnerIds != null && partnerIds.Any())
                {
                    var usersToAdd = partnerIds.Except(existingPartnerIds);
                    // Additions run before removals. Any id just added is in partnerIds and so can
                    // never be in usersToRemove, which means the order does not change which ids
                    // are removed.
                    var usersToRemove = existingPartnerIds.Except(partnerIds);
                    taskService.AddPartners(usersToAdd, task.Id, operatingUser.UserId);
                    if (usersToRemove != null)
                    {
                        foreach (long userId in usersToRemove)
                        {
                            taskService.RemovePartner(userId, task.Id, operatingUser.UserId);
                        }
                    }
                }
                else
                {
                    // An empty or null posted list clears every stored partner one by one.
                    foreach (long userId in existingPartnerIds)
                    {
                        taskService.RemovePartner(userId, task.Id, operatingUser.UserId);
                    }
                }
            }
            else
            {
                taskService.AddPartners(partnerIds,task.Id,operatingUser.UserId);
            }
            
        }

        /// <summary>
        /// Applies the same reconciliation as _changeTaskPartners to onlooker records, using
        /// AddOnlookers and RemoveOnlooker.
        /// </summary>
        private void _changeTaskOnlookerIds(TaskEntity task, IEnumerable<long> onlookerIds)
        {
            User operatingUser = UserContext.CurrentUser;
            var existingOnlookerRecords = taskService.GetOnlookerRecords(task.Id);
            if (existingOnlookerRecords != null && existingOnlookerRecords.Any())
            {
                var existingOnlookerIds = existingOnlookerRecords.Select(r => r.UserId);
                if (onlookerIds != null && onlookerIds.Any())
                {
                    var usersToAdd = onlookerIds.Except(existingOnlookerIds);
                    var usersToRemove = existingOnlookerIds.Except(onlookerIds);
                    taskService.AddOnlookers(usersToAdd, task.Id, operatingUser.UserId);
                    if (usersToRemove != null)
                    {
                        foreach (long userId in usersToRemove)
                        {
                            taskService.RemoveOnlooker(userId, task.Id, operatingUser.UserId);
                        }
                    }
                }
                else
                {
                    foreach (long userId in existingOnlookerIds)
                    {
                        taskService.RemoveOnlooker(userId, task.Id, operatingUser.UserId);
                    }
                }
            }
            else
            {
                // With no stored onlookers, the posted ids are added as given, null or empty
                // included.
                taskService.AddOnlookers(onlookerIds, task.Id, operatingUser.UserId);
            }
        }
    }
}
