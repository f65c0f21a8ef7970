/*
 * Serves task data as JSON for mobile clients. TaskDetail returns one task with its people,
 * attachments, comments in ascending date order, and paired permission flags and URLs.
 * UserTaskListData and OnlookingTaskListData group tasks by status through PackageTaskList, either
 * as one page of one status or as a fixed set of four statuses. SubordinateListData and
 * JuniorListData list users below the current user as id and name pairs, and MobileTaskList only
 * renders the widget view. The services are settable properties, filled in from outside before an
 * action runs.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.UserShip;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.TenantTypes;
using Brivivel.Search;
using Brivivel.Task.Extensions;
using Brivivel.Task.Models;
using Brivivel.Task.Services;
using Brivivel.UI.Widgets;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;
using Brivivel.Core.Components.Comments;

namespace Brivivel.Task.Controllers
{
    [UserAuthorize]
    public class MobileController : Controller
    {

        #region 服务注册
        public OrganizationService organizationService { get; set; }
        public AttachmentService attachmentService { get; set; }
        public UserShipService userShipService { get; set; }
        public CommentService commentService { get; set; }
        public TaskService taskService { get; set; }
        public UserService userService { get; set; }
        #endregion


        #region 首页
        [Widget("Mobile_Task", "移动端任务相关")]
        public ActionResult MobileTaskList()
        {
            return View("_MobileTask");
        }
        #endregion

        #region 任务详情
        public JsonResult TaskDetail(long taskId)
        {
            var task = this.taskService.Get(taskId);

            var loginedUser = UserContext.CurrentUser;

            #region 权限检查
            // A denied view still returns a normal JSON response, with ret set to -1 and a msg
            // text instead of an error status, so clients must check ret.
            if (!Authorizer.Instance().Task_View(task, loginedUser.UserId))
            {
                return Json(new
                {
                    ret = -1,
                    msg = "没有查看任务的权限"
                }, JsonRequestBehavior.AllowGet);
            }
            #endregion

            // TenantName is empty for personal tasks. A task with no finish date gives null for
            // DateFinish and "？" for the short DateFinish2. Status shows GetTrueStatus rather than
            // the stored Status field.
            var data = new
            {
                TaskId = task.Id,
                Title = task.Name,
                Description = task.Description,
                TenantName = task.TenantTypeId == TenantTypeIds.Instance().User() ? String.Empty : task.GetTenantName(),
                DateStart = task.DateToStart.ToLocalTime().ToString("yyyy/MM/dd HH:mm"),
                DateStart2 = task.DateToStart.ToLocalTime().ToString("MM/dd HH:mm"),
                DateFinish = task.DateToFinish.HasValue ? task.DateToFinish.Value.ToLocalTime().ToString("yyyy/MM/dd HH:mm") : null,
                DateFinish2 = task.DateToFinish.HasValue ? task.DateToFinish.Value.ToLocalTime().ToString("MM/dd HH:mm") : "？",
                Status = task.GetTrueStatus().EnumMetadataDisplay(),

                UserIncharge = MobileViewModelAdapter.GetUserViewModel((task.UserIncharge)),
                UserCreated = MobileViewModelAdapter.GetUserViewModel(task.UserCreated),
                Partners = MobileViewModelAdapter.GetUserViewModel(task.GetPartnerRecords().Select(r => r.UserId)),
                Viewers = MobileViewModelAdapter.GetUserViewModel(task.GetViewerRecords().Select(r => r.UserId)),

                Attachments = GetTaskAttachmentData(task),

                Comments = MobileViewModelAdapter.GetCommentListModel(task.Id, TenantTypeIds.Instance().Task(), OrderBy.AsceToDate),

                Permissions = GetTaskPermissions(task),
                Urls = GetTaskUrls(task)
            };

            return Json(data,JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region 获取用户的任务列表
        public JsonResult UserTaskListData(long userId, TaskStatus? status = null, int pageIndex = 1)
        {

            var resultData = new Dictionary<string, List<object>>();
            // A given status yields one page of 15 tasks of that status under a single key; with
            // no status, four separate queries fill four keys.
            if (status.HasValue)
            {
                var tasks = this.taskService.GetUserTasks(userId, status, null, 15, pageIndex);

                this.PackageTaskList(resultData, status, tasks);
            }
            else
            {
                #region 获取用户的过期任务
                //时间有点紧迫，所以用最简单的查询 为接口提供数据
                var tasks = this.taskService.GetUserTasks(userId, TaskStatus.Overdue, null, Int32.MaxValue, 1);
                this.PackageTaskList(resultData, TaskStatus.Overdue, tasks);
                #endregion

                #region 获取用户的进行中任务
                tasks = this.taskService.GetUserTasks(userId, TaskStatus.Started, null, Int32.MaxValue, 1);
                this.PackageTaskList(resultData, TaskStatus.Started, tasks);
                #endregion

                #region 获取用户的待开始任务
                tasks = this.taskService.GetUserTasks(userId, TaskStatus.Pending, null, Int32.MaxValue, 1);
                this.PackageTaskList(resultData, TaskStatus.Pending, tasks);
                #endregion

                #region 获取用户的已结束任务
                // The three open statuses are each fetched as page 1 of Int32.MaxValue items,
                // which returns them in full, but finished tasks are limited to the first 15.
                tasks = this.taskService.GetUserTasks(userId, TaskStatus.Finished, null, 15, 1);
                this.PackageTaskList(resultData, TaskStatus.Finished, tasks);
                #endregion
            }

            return Json(resultData, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region 获取直属下级
        public JsonResult SubordinateListData()
        {
            var loginedUser = UserContext.CurrentUser;

            var resultdata = new List<object>();

            // Only the first organization the user is in charge of is used, so members of any
            // other organization they lead are not listed; no organization gives an empty array.
            var organizations = this.organizationService.GetOrganizationByUserInCharge(loginedUser.UserId);

            if (organizations != null && organizations.Any())
            {
                var firstOrganization = organizations.First();

                var users = this.userService.GetTeamMembers(firstOrganization.Id);

                if (users != null)
                {
                    foreach (var user in users)
                    {
                        // Each user is reduced to its id and TrueName, the same shape
                        // JuniorListData returns.
                        var userInfo = new
                        {
                            id = user.UserId,
                            name = user.TrueName
                        };
                        resultdata.Add(userInfo);
                    }
                }
            }

            return Json(resultdata, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region 获取下级用户
        public JsonResult JuniorListData()
        {
            var loginedUser = UserContext.CurrentUser;

            var resultdata = new List<object>();
            // Juniors come from GetChildren of the user relationship service, a different source
            // from the organization-based subordinate list.
            var others = this.userShipService.GetChildren(loginedUser.UserId);
            if (others != null)
            {
                foreach (var u in others)
                {
                    var userInfo = new
                    {
                        id = u.UserId,
                        name = u.TrueName
                    };
                    resultdata.Add(userInfo);
                }
            }
            return Json(resultdata, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region 获取用户旁观的任务
        /// <summary>
        /// Same shape and limits as UserTaskListData, but always for the logged-in user and over
        /// the tasks they look on at.
        /// </summary>
        public JsonResult OnlookingTaskListData(TaskStatus? status = null, int pageIndex = 1)
        {
            var loginedUser = UserContext.CurrentUser;
            var resultData = new Dictionary<string, List<object>>();

            if (status.HasValue)
            {
                var tasks = this.taskService.GetOnlookingTasks(loginedUser.UserId, status, null, 15, pageIndex);

                this.PackageTaskList(resultData, status, tasks);
            }
            else
            {
                var tasks = this.taskService.GetOnlookingTasks(loginedUser.UserId, TaskStatus.Overdue, null, Int32.MaxValue, 1);
                this.PackageTaskList(resultData, TaskStatus.Overdue, tasks);

                tasks = this.taskService.GetOnlookingTasks(loginedUser.UserId, TaskStatus.Started, null, Int32.MaxValue, 1);
                this.PackageTaskList(resultData, TaskStatus.Started, tasks);

                tasks = this.taskService.GetOnlookingTasks(loginedUser.UserId, TaskStatus.Pending, null, Int32.MaxValue, 1);
                this.PackageTaskList(resultData, TaskStatus.Pending, tasks);

                tasks = this.taskService.GetOnlookingTasks(loginedUser.UserId, TaskStatus.Finished, null, 15, 1);
                this.PackageTaskList(resultData, TaskStatus.Finished, tasks);
            }

            return Json(resultData, JsonRequestBehavior.AllowGet);

        }


        #endregion

        #region private
        /// <summary>
        /// Each flag asks the authorizer separately. start is false for a task already Started and
        /// finish for one already Finished. submit is offered only to someone other than the
        /// creator, while the task is Started and they may update it.
        /// </summary>
        private object GetTaskPermissions(Models.TaskEntity task)
        {
            var loginedUser = UserContext.CurrentUser;
            return new
            {
                update = Authorizer.Instance().Task_Update(task, loginedUser.UserId),
                delete = Authorizer.Instance().Task_Delete(task, loginedUser.UserId),
                start = task.Status != Brivivel.Task.Models.TaskStatus.Started && Authorizer.Instance().Task_Start(task, loginedUser.UserId),
                finish = task.Status != Brivivel.Task.Models.TaskStatus.Finished && Authorizer.Instance().Task_Finish(task, loginedUser.UserId),
                submit = loginedUser.UserId != task.UserCreated && task.Status == Brivivel.Task.Models.TaskStatus.Started && Authorizer.Instance().Task_Update(task, loginedUser.UserId),
                comment = Authorizer.Instance().Task_Comment(task, loginedUser.UserId),
                changeManager = Authorizer.Instance().Task_ChangeManager(task, loginedUser.UserId)
            };
        }

        /// <summary>
        /// URLs are built for every action whatever the permissions. Their keys match those of
        /// GetTaskPermissions, so a client can pair each URL with its flag. The comment URL carries
        /// the task creator's id.
        /// </summary>
        private object GetTaskUrls(Models.TaskEntity task)
        {
            return new
            {
                update = SiteUrls.Instance()._EditTask(task.Id),
                delete = SiteUrls.Instance()._DeleteTask(task.Id),
                start = SiteUrls.Instance()._StartTask(task.Id),
                finish = SiteUrls.Instance()._FinishTask(task.Id),
                submit = SiteUrls.Instance()._SubmitTask(task.Id),
                comment = SiteUrls.Instance()._CreateComment(task.Id, TenantTypeIds.Instance().Task(), task.UserCreated),
                changeManager = SiteUrls.Instance()._UpdateTaskUserIncharge(task.Id)
            };
        }

        private object GetTaskAttachmentData(Models.TaskEntity task)
        {
            // No stored attachments gives null, not an empty list, in the Attachments field.
            if (String.IsNullOrEmpty(task.Attachments))
            {
                return null;
            }

            // The Attachments field holds a JSON array of ids, which is decoded to longs before
            // the view models are built.
            var attachmentIds = System.Web.Helpers.Json.Decode<IEnumerable<Int64>>(task.Attachments);

            return MobileViewModelAdapter.GetAttachmentListModel(attachmentIds);
        }

        private void PackageTaskList(Dictionary<string, List<object>> listData, TaskStatus? status, IEnumerable<Brivivel.Task.Models.TaskEntity> tasks)
        {
            // A null result adds no key, but an empty one adds the key with an empty list.
            if (tasks != null)
            {
                var data = new List<object>();
                foreach (var task in tasks)
                {
                    // List items keep only the short MM/dd HH:mm times, with "？" for a missing
                    // finish date, plus the xl avatar URL of the person in charge.
                    var dataitem = new
                    {
                        TaskId = task.Id,
                        Title = task.Name,
                        DateStart = task.DateToStart.ToLocalTime().ToString("MM/dd HH:mm"),
                        DateFinish = task.DateToFinish.HasValue ? task.DateToFinish.Value.ToLocalTime().ToString("MM/dd HH:mm") : "？",
                        Avatar = SiteUrls.Instance().UserAvatar(task.UserIncharge, AvatarSizeType.xl),
                    };

                    data.Add(dataitem);
                }

                // Keys are enum member names from ToString, such as "Overdue". Dictionary.Add
                // throws on a repeated key, so each status can be packaged only once per
                // dictionary. status must have a value, and every caller passes one.
                listData.Add(status.Value.ToString(), data);
            }
        }

        #endregion
    }
}
