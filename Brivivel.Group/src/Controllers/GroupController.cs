/*
 * Serves the group pages and their AJAX endpoints: lists of joined and not-yet-joined groups, a
 * group home page, announcements, creating and editing groups, joining and quitting, and leader,
 * manager and member administration. Actions take the signed-in user from UserContext.CurrentUser.
 * Actions that read or change a group check rights through Authorizer.Instance(): Group_View for
 * reading, Group_Manage for content and ordinary members, and Group_SeniorManage for leader and
 * managers. They then call GroupService, UserService or AnnouncementService. Page actions put
 * their data into ViewData for the views, while write actions reply with JSON SystemMessageData
 * carrying a Success, Error or Info type and a message.
 */
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.OwnerDatas;
using Brivivel.Core.Components.Announcements;
using Brivivel.Core;
using Brivivel.Database.Paging;
using Brivivel.Group.Models;
using Brivivel.Group.Services;
using Brivivel.Group.Search;
using Brivivel.Core.Components.Attachments;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Brivivel.Core.TenantTypes;
using Brivivel.Group.ViewModels;
using Brivivel.Group.Extensions;
using Brivivel.Core.Components.Requests;
using Brivivel.Events;
using Brivivel.Group.EventModules;
using Brivivel.Utilities;
using Brivivel.FileSystem;

namespace Brivivel.Group.Controllers
{
    [UserAuthorize]
    public class GroupController : Controller
    {
        #region Properties

        /// <summary>
        /// The services below are public settable properties and nothing in this class assigns
        /// them, so they must be filled in after construction; an action that reaches one left null
        /// throws when it first uses it.
        /// </summary>
        public UserService userService { get; set; }

        public GroupService groupService { get; set; }

        public AnnouncementService announcementService { get; set; }

        public OwnerDataService ownerDataService{ get; set; }

        public KnowledgeService knowledgeService { get; set; }

        public GroupSearcher groupSearcher { get; set; }

        public AttachmentService attachmentService { get; set; }

        public IStoreProvider storeProvider { get; set; }

        #endregion

        #region Action

        /// <summary>
        /// 群组
        /// </summary>
        /// <returns></returns>
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// 用户加入的小组
        /// </summary>
        /// <param name="pageIndex"></param>
         /// <param name="pageSize"></param>
        /// <returns></returns>
        public PartialViewResult _UserGroupList(int pageIndex = 1, int pageSize = 10)
        {
            // Gets the signed-in user's joined groups in a single call and hands the result
            // straight to the partial view as its model.
            var userJoinedGroups = groupService.GetUserJoinedGroups(UserContext.CurrentUser.UserId, true);
            ViewData["noneDescription"] = "我还没加入群组";
            return PartialView(userJoinedGroups);
        }

        /// <summary>
        /// 用户还未加入小组
        /// </summary>
        /// <returns></returns>
        public ViewResult _FindGroupList()
        {
            // At most this many groups are shown; when there are more candidates, a random subset
            // of this size is picked and the "view more" button is turned on.
            int count = 8;
            bool isShowBtn = false;//是否显示“查看更多”
            IEnumerable<GroupEntity> userNotJoinedGroups = null;

            // ToList makes a new mutable list, which the sampling loop below shrinks as it picks
            // ids.
            List<long> groupIds = this.groupService.GetsGroupIds(UserContext.CurrentUser.UserId).ToList();
            // The test is strictly greater, so with exactly 8 ids all of them are shown and the
            // button stays hidden.
            if (groupIds.Count() > count)
            {
                Random rd = new Random();
                List<long> selectedGroupId = new List<long>();
                int i;
                for (int j = 0; j < count; j++)
                {
                    // Next(1, Count + 1) returns 1..Count, so i - 1 is always a valid index, and
                    // removing the picked id means no id is chosen twice; for example, with 10 ids
                    // the first draw is in 1..10, the list drops to 9, and after 8 draws 2 ids are
                    // left unpicked.
                    i = rd.Next(1, groupIds.Count + 1);
                    selectedGroupId.Add(groupIds[i-1]);
                    groupIds.RemoveAt(i-1);
                }
                isShowBtn = true;                
                userNotJoinedGroups = this.groupService.Gets(selectedGroupId);
            }
            else
            {
                // With count or fewer ids, every id is loaded and the button is off.
                userNotJoinedGroups = this.groupService.Gets(groupIds);
                isShowBtn = false;
            }

            ViewData["isShowBtn"] = isShowBtn;
            return View(userNotJoinedGroups);
        }

        /// <summary>
        /// 群组主页
        /// </summary>
        /// <param name="id">群组Id</param>
        /// <returns></returns>
        public ActionResult Home(long id, string tab = "teamActivities", long? selectedKBId = null/*知识中心kbId*/)
        {
            // A missing group gives a 404 before any permission check, so Group_View is only ever
            // asked about an existing group.
            var group = groupService.Get(id);
            if (group == null)
            {
                return HttpNotFound();
            }

            ViewData["group"] = group;

            var currentUser = UserContext.CurrentUser;

            var view = Authorizer.Instance().Group_View(group);

            if (!view)
            {
                return this.NoPermissionResult();
            }

            // Leader, managers, a member list requested with 10 as its last argument, and the
            // member count are all handed to the home view through ViewData.
            var leader = userService.GetTeamLeader(id);

            ViewData["leader"] = leader;

            var managers = userService.GetTeamManagers(id, false);

            ViewData["managers"] = managers;

            var userMembers = userService.GetTeamMembers(id, true, 10);

            ViewData["userMembers"] = userMembers;
            
            ViewData["memberCount"] = userService.GetTeamMemberCount(group.Id, TenantTypeIds.Instance().Group());
            // A page size of 1 on page 1 asks for a single announcement; when none comes back,
            // ViewData["announcement"] is never set, so the view has to handle it being absent.
            var latestAnnouncement = this.announcementService.GetOwnerAnnouncements(TenantTypeIds.Instance().Group(), group.Id, 1, 1);
            if (latestAnnouncement != null && latestAnnouncement.Count() > 0)
            {
                ViewData["announcement"] = latestAnnouncement.ElementAt(0);
            }
            // Pending join requests are only looked up for groups joined by application, so
            // requestCount is absent for any other join method.
            if (group.JoinMethod == JoinMethod.Apply)
            {
                var unhandledRequest = groupService.GetUnhandledRequests(id, 1, 1);
                ViewData["requestCount"] = unhandledRequest.Count;
            }

            // tab defaults to teamActivities and selectedKBId to null; both are passed to the view
            // unchanged.
            ViewData["tab"] = tab;
            ViewData["selectedKBId"] = selectedKBId;
            return View();
        }
        
        #region Announcement

        public PartialViewResult _Announcement(long groupId, int pageIndex = 1)
        {
            // Only hands the group id to the view; the permission check lives in
            // _AnnouncementList, not here.
            ViewData["groupId"] = groupId;
            return PartialView();
        }
        
        public PartialViewResult _AnnouncementList(long groupId, int pageIndex = 1)
        {
            var group = groupService.Get(groupId);
            // A missing group is answered the same way as a forbidden one, so the caller cannot
            // tell the two apart.
            if (group == null || !Authorizer.Instance().Group_View(group))
            {
                return this.NoPermissionResult() as PartialViewResult;
            }
            // Three announcements per page; pageIndex comes from the request and defaults to 1.
            int pageSize = 3;
            var announcements = this.announcementService.GetOwnerAnnouncements(TenantTypeIds.Instance().Group(), groupId, pageSize, pageIndex);
            ViewData["groupId"] = groupId;
            return PartialView(announcements);
        }
        
        [HttpPost]
        public JsonResult _CreateAnnouncement(long groupId, string announcementBody)
        {
            // A null or empty body is rejected before the permission check, so any caller posting
            // an empty body gets the plain failure message.
            if (String.IsNullOrEmpty(announcementBody))
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "发布公告失败"));
            }
            var currentUser = UserContext.CurrentUser;
            if (!Authorizer.Instance().Group_Manage(groupId))
            {
                return this.NoPermissionResult() as JsonResult;
            }

            // The announcement is stored under the group tenant type with the group id as OwnerId;
            // DateExpired is set a hundred years ahead, Subject is the group tenant type id
            // followed by the word for announcement, and Url is empty.
            Announcement announcement = new Announcement
            {
                Body = announcementBody,
                DateCreated = DateTime.UtcNow,
                DateExpired = DateTime.UtcNow.AddYears(100),
                OwnerId = groupId,
                TenantTypeId = TenantTypeIds.Instance().Group(),
                Subject = TenantTypeIds.Instance().Group() + "公告",
                Url = "",
                UserId = currentUser.UserId
            };
            this.announcementService.Create(announcement);
            // The success message carries the posted body back instead of a fixed text.
            return Json(new SystemMessageData(SystemMessageType.Success, announcement.Body));
        }
        
        [HttpPost]
        public JsonResult _DeleteAnnouncement(long announcementId)
        {
            var announcement = this.announcementService.Get(announcementId);
            if (announcement == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "删除失败"));
            }
            // Rights are checked against the announcement's OwnerId, which _CreateAnnouncement
            // sets to the group id.
            if (!Authorizer.Instance().Group_Manage(announcement.OwnerId))
            {
                return this.NoPermissionResult() as JsonResult;
            }
            this.announcementService.Delete(announcementId);
            return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
        }
        #endregion

        public PartialViewResult _CreateGroup()
        {
            // A new group starts out public with immediate joining; the shared _EditGroup view is
            // reused, with Id left at its default.
            GroupVM model = new GroupVM
            {
                IsPublic = true,
                JoinMethod = JoinMethod.Immediate,
            };
            return this.PartialView("_EditGroup", model);
        }

        [HttpPost]
        public JsonResult _CreateGroup(GroupVM groupVM)
        {
            var currentUser = UserContext.CurrentUser;

            // The id is taken from IdGenerator here rather than from the store, and the creator
            // becomes UserInCharge, which _QuitGroup later uses to stop that user from leaving.
            GroupEntity group = new GroupEntity
            {
                Description = groupVM.Description,
                Id = IdGenerator.Next(),
                IsPublic = groupVM.IsPublic,
                JoinMethod = groupVM.JoinMethod,
                Name = groupVM.Name,
                TenantTypeId = TenantTypeIds.Instance().Group(),
                UserInCharge = currentUser.UserId,
                DateCreated = DateTime.UtcNow,
                DateModified = DateTime.UtcNow
            };
            // A non-public group is always set to Apply, whatever join method was posted, so a
            // private group can only be joined through a request.
            if (!groupVM.IsPublic)
            {
                group.JoinMethod = JoinMethod.Apply;
            }
            // Create returns the new group id, and any value above zero counts as success.
            long newGroupId = groupService.Create(group, null);
            if (newGroupId > 0)
            {
                return Json(new SystemMessageData(SystemMessageType.Success, "创建成功"));
            }
            return Json(new SystemMessageData(SystemMessageType.Error, "创建失败"));
        }

        public PartialViewResult _EditGroup(long groupId)
        {
            var currentUser = UserContext.CurrentUser;
            // Rights are checked before the group is loaded, and the group's editable fields are
            // copied into the same view model shape that creation uses.
            if (!Authorizer.Instance().Group_Manage(groupId))
            {
                return this.NoPermissionResult() as PartialViewResult;
            }
            var group = groupService.Get(groupId);

            GroupVM model = new GroupVM
            {
                Description = group.Description,
                Id = group.Id,
                IsPublic = group.IsPublic,
                JoinMethod = group.JoinMethod,
                Name = group.Name,
            };

            return PartialView(model);
        }

        [HttpPost]
        public JsonResult _EditGroup(GroupVM groupVM)
        {
            // Existence is checked first, so a missing id gets a specific message before any
            // permission check.
            var group = groupService.Get(groupVM.Id);
            if (group == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "编辑的群组不存在"));
            }
            var currentUser = UserContext.CurrentUser;

            if (!Authorizer.Instance().Group_Manage(groupVM.Id))
            {
                return this.NoPermissionResult() as JsonResult;
            }

            group.Description = groupVM.Description;
            group.IsPublic = groupVM.IsPublic;
            group.JoinMethod = groupVM.JoinMethod;
            group.Name = groupVM.Name;
            group.DateModified = DateTime.UtcNow;
            // This runs after the posted JoinMethod has been copied, so for a private group it
            // overrides that value, just as in _CreateGroup.
            if (!groupVM.IsPublic)
            {
                group.JoinMethod = JoinMethod.Apply;
            }
            groupService.Update(group);

            return Json(new SystemMessageData(SystemMessageType.Success, "编辑成功"));
        }

        [HttpPost]
        public JsonResult _EditGroupLogo(long groupId, long logoId)
        {

            GroupEntity group = groupService.Get(groupId);
            if (group == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "编辑的群组不存在"));
            }
            var currentUser = UserContext.CurrentUser;
            // Unlike most actions here, a refusal is returned as an Error message rather than
            // through NoPermissionResult.
            if (!Authorizer.Instance().Group_Manage(groupId))
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "没有权限"));
            }

            // The logo id is stored and saved before its sign is looked at; only the reply text
            // depends on whether logoId is above zero.
            group.Logo = logoId;
            groupService.Update(group);
            if (logoId > 0)
            {
                return Json(new SystemMessageData(SystemMessageType.Success, "更换Logo成功"));
            }
            return Json(new SystemMessageData(SystemMessageType.Error, "更换Logo失败"));
        }

        /// <summary>
        /// 申请加入群组
        /// </summary>
        /// <param name="groupId"></param>
        [HttpGet]
        public ActionResult _ApplyJoinGroup(long groupId)
        {
            // Only hands the group id to the application form view.
            ViewData["groupId"] = groupId;
            return PartialView();
        }

        [HttpPost]
        public JsonResult _JoinGroup(long groupId, string joinReason = "")
        {
            GroupEntity group = groupService.Get(groupId);
            if (group == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "要加入的群组不存在"));
            }
            // Both join methods call JoinGroup with the same arguments; the branch only decides
            // whether the reply reads as an application or as a direct join, and what JoinGroup
            // does for each method is left to GroupService.
            if (group.JoinMethod == JoinMethod.Apply)
            {
                bool result = groupService.JoinGroup(UserContext.CurrentUser.UserId, groupId, joinReason);
                if (result)
                {
                    return Json(new SystemMessageData(SystemMessageType.Success, "申请成功"));
                }
                else
                {
                    return Json(new SystemMessageData(SystemMessageType.Error, "申请失败"));
                }
            }
            else
            {
                bool result = groupService.JoinGroup(UserContext.CurrentUser.UserId, groupId, joinReason);
                if (result)
                {
                    return Json(new SystemMessageData(SystemMessageType.Success, "加入成功"));
                }
                else
                {
                    return Json(new SystemMessageData(SystemMessageType.Error, "加入失败"));
                }
            }
        }

        /// <summary>
        /// 退出群组
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _QuitGroup(long groupId)
        {
            var group = groupService.Get(groupId);
            if (group == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "群组不存在"));
            }
            var currentUser = UserContext.CurrentUser;
            // The check compares against UserInCharge, which _SetLeader changes, so after a
            // handover the new leader is the one who cannot quit.
            if (group.UserInCharge == currentUser.UserId)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "您不能退出自己创建的群组"));
            }
            this.groupService.QuitGroup( currentUser.UserId, groupId);
            return Json(new SystemMessageData(SystemMessageType.Success, "退出成功"));
        }

        #region 群组成员管理

        /// <summary>
        /// 设置群主
        /// </summary>
        /// <param name="groupId">群组id</param>
        /// <returns></returns>
        public PartialViewResult _SetLeader(long groupId)
        {
            // Changing the leader needs senior management rights; the current leader id is handed
            // to the view as currentLeaderId.
            if (!Authorizer.Instance().Group_SeniorManage(groupId))
            {
                return this.NoPermissionResult() as PartialViewResult;
            }
            var group = groupService.Get(groupId);
            ViewData["groupId"] = groupId;
            ViewData["currentLeaderId"] = group.UserInCharge;

            return PartialView();
        }

        /// <summary>
        /// 设置群主
        /// </summary>
        /// <param name="groupId">群组id</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _SetLeader(long groupId, long userInChargeId_UserId)
        {
            if (!Authorizer.Instance().Group_SeniorManage(groupId))
            {
                return this.NoPermissionResult() as JsonResult;
            }
            // Only an existing member of this group can become its leader; anyone else gets an
            // error naming that user.
            bool isMember = userService.IsTeamMember(userInChargeId_UserId, groupId);
            if (isMember)     //被设置的用户必须是本群的成员
            {
                var group = groupService.Get(groupId);

                // The previous leader id is read before UserInCharge is overwritten, so it can
                // still be passed to SetTeamLeader after the group is saved.
                var originalLeaderId = group.UserInCharge;

                group.UserInCharge = userInChargeId_UserId;

                // The group's UserInCharge is saved first, and the membership roles are changed
                // afterwards through UserService in a separate call.
                groupService.Update(group);

                //更新群主
                userService.SetTeamLeader(userInChargeId_UserId, groupId, originalLeaderId, TenantTypeIds.Instance().Group());
            }
            else
            {
                var user = userService.GetUser(userInChargeId_UserId);
                StringBuilder msgResult = new StringBuilder();
                // The error text embeds the chosen user's TrueName between brackets.
                msgResult.Append("因为[" + user.TrueName + "]");
                msgResult.Append("不是本群组的成员,未能设置为群主");
                return Json(new SystemMessageData(SystemMessageType.Error, msgResult.ToString()));
            }
            return Json(new SystemMessageData(SystemMessageType.Success, "更换成功"));
        }

        /// <summary>
        /// 设置管理员
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public PartialViewResult _SetManagers(long groupId)
        {
            if (!Authorizer.Instance().Group_SeniorManage(groupId))
            {
                return this.NoPermissionResult() as PartialViewResult;
            }
            ViewData["groupId"] = groupId;
            // The ids of the current managers are handed to the view so it can preselect them.
            ViewData["managerIds"] = this.userService.GetTeamManagerIds(groupId, false);
            return PartialView();
        }

        /// <summary>
        /// 设置管理员
        /// </summary>
        /// <param name="groupId">群组Id</param>
        /// <param name="managerIds_UserId">所选的管理员Ids</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _SetManagers(long groupId, List<long> managerIds_UserId)
        {
            if (!Authorizer.Instance().Group_SeniorManage(groupId))
            {
                return this.NoPermissionResult() as JsonResult;
            }
            // A missing list is treated as empty, so posting no ids demotes every current manager.
            managerIds_UserId = managerIds_UserId ?? new List<long>();
            //更新之前管理员被设置为成员
            IEnumerable<long> originalSubADminIds = userService.GetTeamManagerIds(groupId, false);
            // The limit of three is checked on the raw posted list before anything changes, so
            // repeated ids also count toward it.
            if (managerIds_UserId.Count() > 3)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "管理员最多可设置三人"));
            }
            IEnumerable<long> except = new List<long>();
            // Example: current managers {A, B} and posted {B, C} give except = {A}, so A is
            // demoted, B is left alone, and C is promoted below.
            if (originalSubADminIds != null && originalSubADminIds.Count() > 0)
            {
                except = originalSubADminIds.Except(managerIds_UserId);
            }

            // Demotions are applied first and stay in place even if some of the new ids turn out
            // not to be members.
            foreach (var userId in except)
            {
                userService.SetTeamManager(userId, groupId, false);
            }

            List<long> isNotIncludedIds = new List<long>();
            //更新新的管理员
            IEnumerable<long> newAddedAdminIds = managerIds_UserId.Except(originalSubADminIds);
            foreach (var userId in newAddedAdminIds)
            {
                // Only existing members can be made managers; other ids are collected so their
                // names can be reported.
                if (userService.IsTeamMember(userId, groupId))
                {
                    userService.SetTeamManager(userId, groupId, true);
                }
                else
                {
                    isNotIncludedIds.Add(userId);
                }
            }
            if (isNotIncludedIds.Count() > 0)
            {
                IEnumerable<User> notIncludedUsers = this.userService.GetUsers(isNotIncludedIds);
                StringBuilder msgResult = new StringBuilder();
                msgResult.Append("因为不是本团队的成员,以下用户未能设置为管理员: ");
                foreach (User user in notIncludedUsers)
                {
                    msgResult.Append("[" + user.TrueName + "]");
                }
                // This returns an Error even though the demotions and valid promotions above have
                // already been saved.
                return Json(new SystemMessageData(SystemMessageType.Error, msgResult.ToString()));
            }

            return Json(new SystemMessageData(SystemMessageType.Success, "设置成功"));
        }

        public JsonResult _DeleteMember(long userId, long groupId)
        {
            // Users cannot remove themselves through this action.
            if (UserContext.CurrentUser.UserId == userId)
            {
                return this.NoPermissionResult() as JsonResult;
            }
            // Removing a manager needs senior management rights, while removing an ordinary member
            // only needs management rights.
            if (userService.IsTeamManager(userId, groupId))
            {
                if (!Authorizer.Instance().Group_SeniorManage(groupId))
                {
                    return this.NoPermissionResult() as JsonResult;
                }
            }
            else
            {
                if (!Authorizer.Instance().Group_Manage(groupId))
                {
                    return this.NoPermissionResult() as JsonResult;
                }
            }

            bool result = groupService.DeleteMember(userId, groupId);
            if (result)
            {
                return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
            }
            return Json(new SystemMessageData(SystemMessageType.Error, "删除失败"));
        }

        public JsonResult _AddManager(long userId, long groupId)
        {
            if (!Authorizer.Instance().Group_SeniorManage(groupId))
            {
                return this.NoPermissionResult() as JsonResult;
            }
            // Adding one more manager at three would exceed the limit of three used in
            // _SetManagers, hence the test uses >=.
            IEnumerable<long> managers = this.userService.GetTeamManagerIds(groupId, false);
            if (managers.Count() >= 3)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "管理员最多可设置三人"));
            }

            // Membership is not checked here; whether the user can be added as a manager is left
            // to AddManager and reported through its result.
            bool result = groupService.AddManager(userId, groupId);
            if (result)
            {
                return Json(new SystemMessageData(SystemMessageType.Success, "添加成功"));
            }
            return Json(new SystemMessageData(SystemMessageType.Error, "添加失败"));
        }

        #endregion

        #region 群成员相关
        public PartialViewResult _MemberList(long groupId, int pageIndex = 1)
        {
            var group = groupService.Get(groupId);
            if (group == null || !Authorizer.Instance().Group_View(group))
            {
                return this.NoPermissionResult() as PartialViewResult;
            }
            // Twenty members per page, taken from the team membership records of this one group.
            int pageSize = 20;
            var pagingUserInGroupData = this.userService.GetPagingUserInTeams(new long[] { groupId }, null, pageSize, pageIndex);
            // Duplicate user ids are removed before the lookup, and the users are then keyed by
            // UserId so the view can find the user for each membership row.
            var userIds = pagingUserInGroupData.Select(n => n.UserId).Distinct();//根据UserIds只用来查找用户
            ViewData["pagingUserInTeam"] = pagingUserInGroupData;
            ViewData["pagingUsers"] = userService.GetUsers(userIds).ToDictionary(n => n.UserId, n => n);
            ViewData["groupId"] = groupId;

            return PartialView();
        }

        /// <summary>
        /// 添加成员
        /// </summary>
        /// <param name="groupId">群组id</param>
        /// <returns></returns>
        public ActionResult _AddMembers(long groupId)
        {
            // This GET returns a full view, not a partial one, after checking management rights.
            if (!Authorizer.Instance().Group_Manage(groupId))
            {
                return this.NoPermissionResult();
            }
            ViewData["groupId"] = groupId;
            return View();
        }

        /// <summary>
        /// 添加成员
        /// </summary>
        /// <param name="groupId">群组id</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _AddMembers(long groupId, IEnumerable<long> userIds_UserId)
        {
            if (!Authorizer.Instance().Group_Manage(groupId))
            {
                return this.NoPermissionResult() as JsonResult;
            }
            // A null or empty list is answered with Info and AddMembers is never called.
            if (userIds_UserId == null || userIds_UserId.Count() == 0)
            {
                return Json(new SystemMessageData(SystemMessageType.Info, "请填写要添加的用户"));
            }
            groupService.AddMembers(groupId, userIds_UserId);
            return Json(new SystemMessageData(SystemMessageType.Success, "添加成功"));
        }

        #endregion

        public ActionResult _QuickSearch(string keyword)
        {
            // Returns only the first page of 5 matches, and the keyword is echoed back to the
            // view.
            PagingDataSet<GroupEntity> searchRes = groupSearcher.Search(keyword, 1, 5);
            ViewData["keyword"] = keyword;
            return View(searchRes);
        }

        #endregion
    }
}
