/*
 * Serves the organization pages: the portal, a team's home page, member lists, editing of team
 * details, logo and managers, team announcements, the team sub-menu and the JSON data for
 * organization trees and charts. Actions read data through organizationService and userService and
 * check rights with Authorizer.Instance() before showing or changing anything. Results reach views
 * through the model and ViewData, while the POST actions return SystemMessageData as JSON. Two
 * organization ids get special handling throughout: the company id from GetCompanyId and the id
 * from GetLeavedId.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Security;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.ViewModels;
using Brivivel.Database.Paging;
using Brivivel.Mvc.Page;
using Brivivel.Search;
using Brivivel.UI.Navigations;
using Brivivel.UI.Widgets;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using System.Web.Routing;

namespace Brivivel.Organization.Controllers
{
    [UserAuthorize]
    public class OrganizationController : Controller
    {
        /// <summary>
        /// These service properties are public and settable and are never assigned in this class,
        /// so they must be filled before any action runs; every action uses them without null
        /// checks.
        /// </summary>
        public OrganizationService organizationService { get; set; }
        public UserService userService { get; set; }
        public Core.Components.Announcements.AnnouncementService announcementService { get; set; }
        public Core.Components.OwnerDatas.OwnerDataService ownerDataService { get; set; }
        public Core.Components.Points.PointService pointService { get; set; }
        public Core.Components.KnowledgeManagement.KnowledgeService knowledgeService { get; set; }
        public Core.Components.KnowledgeManagement.Search.KnowledgeSearcher knowledgeSearcher { get; set; }
        public NavigationManager navigationManager { get; set; }
        public PageManager pageManager { get; set; }

        #region 门户页

        public ActionResult Index()
        {

            // Index passes every organization to the view unfiltered, so the company and the
            // leaved entry are both included.
            var organizations = organizationService.GetAllOrganization();
            return View(organizations);
        }
        /// <summary>
        /// 用户歸属的团队列表,如果没有其他团队,只有公司,则不會計入任何一個團隊
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public PartialViewResult _UserOrganizationList(int pageIndex = 1, int pageSize = 4)
        {
            var currentOrganization = organizationService.GetOrganizationByUserId(UserContext.CurrentUser.UserId);
            // The filter is deferred LINQ, so GetCompanyId is called once per parent item when the
            // view enumerates the sequence, not here.
            var organizations = organizationService.GetParentOrganizations(currentOrganization).
                                    Where(n => n.Id != organizationService.GetCompanyId());

            ViewData["organization"] = currentOrganization;
            return PartialView(organizations);
        }

        public PartialViewResult CompanyOrganizationList()
        {
            return PartialView();
        }

        /// <summary>
        /// 团队主页
        /// </summary>
        /// <param name="id"></param>
        /// <param name="tab"></param>
        /// <returns></returns>
        public ActionResult Home(long id, string tab = "teamActivities", long? selectedKBId = null)
        {
            // The company check comes before the lookup, so the company id is redirected to Index
            // and never reaches the null, leaved or permission checks below.
            long tenantId_Company = organizationService.GetCompanyId();
            if (tenantId_Company == id)
            {
                return RedirectToAction("Index");
            }

            var organization = organizationService.Get(id);
            if (organization == null)
            {
                return HttpNotFound();
            }
            ViewData["organization"] = organization;

            // The leaved organization exists as a record but is answered with 404, the same as an
            // unknown id.
            if (organization.Id == organizationService.GetLeavedId())
            {
                return HttpNotFound();
            }

            var currentUser = UserContext.CurrentUser;

            // View rights are checked only after the special ids and the null case are settled; a
            // user without rights gets NoPermissionResult instead of the page.
            if (!Authorizer.Instance().Organization_View(organization))
            {
                return this.NoPermissionResult();
            }



            //公告
            var organizationAnnouncements = announcementService.GetOwnerAnnouncements(TenantTypeIds.Instance().Organization(), id, 1, 1);
            // The call above asks for page 1 with a page size of 1 (argument order as in
            // _AnnouncementList), so at most one announcement comes back, and ViewData only gets
            // it when one exists.
            if (organizationAnnouncements != null && organizationAnnouncements.Count() > 0)
            {
                ViewData["announcement"] = organizationAnnouncements.ElementAt(0);
            }
            //成员列表
            var teamMember = userService.GetTeamMembers(id, true, 10);
            ViewData["userMembers"] = teamMember;
            // Two member queries: the first is capped at 10 for display, the second counts the
            // full list, so a team with 25 members shows 10 and reports 25.
            ViewData["memberCount"] = userService.GetTeamMembers(organization.Id, true).Count();

            //团队动态
            ViewData["tab"] = tab;
            // tab defaults to teamActivities and, like selectedKBId, is passed to the view
            // unchanged.
            ViewData["selectedKBId"] = selectedKBId;

            //子菜单
            BuildMenu(organization);

            // BuildMenu runs before View() so that pageManager.ChildMenu is already set when the
            // view renders.
            return View();
        }

        #endregion

        #region 组织成员列表

        public ActionResult OrganizationMemberList(long id, int pageIndex = 1)
        {
            var organization = organizationService.Get(id);
            // Only view rights are needed here; child organizations are listed with the leaved
            // organization filtered out.
            if (!Authorizer.Instance().Organization_View(organization))
            {
                return this.NoPermissionResult();
            }
            //子組織列表
            var childOrganizations = organizationService.GetChildOrganizations(id, true, true).
                                    Where(n => n.Id != organizationService.GetLeavedId()); ;

            //负责人
            var userLeader = userService.GetTeamLeader(id);
            ViewData["userLeader"] = userLeader;
            //管理员
            var userManagers = userService.GetTeamManagers(id, false);
            ViewData["userManagers"] = userManagers;
            //成员列表
            var userMembers = userService.GetTeamMembers(id, false);
            ViewData["userMembers"] = userMembers;
            ViewData["organization"] = organization;

            // childMemberCount comes from GetTeamMemberCount with the organization tenant type,
            // separately from the userMembers list above.
            ViewData["childMemberCount"] = userService.GetTeamMemberCount(organization.Id, TenantTypeIds.Instance().Organization());
            return View(childOrganizations);
        }


        /// <summary>
        /// Fills the same leader, manager, member and count keys as OrganizationMemberList, for one
        /// organization, and returns them as a partial view.
        /// </summary>
        public PartialViewResult ChildOrganizationMemberList(long organizationId)
        {
            var organization = organizationService.Get(organizationId);
            ViewData["organization"] = organization;

            //负责人
            var userLeader = userService.GetTeamLeader(organizationId);
            ViewData["userLeader"] = userLeader;
            //管理员
            var userManagers = userService.GetTeamManagers(organizationId, false);
            ViewData["userManagers"] = userManagers;
            //成员列表
            var userMembers = userService.GetTeamMembers(organizationId, false);
            ViewData["userMembers"] = userMembers;

            ViewData["childMemberCount"] = userService.GetTeamMemberCount(organization.Id, TenantTypeIds.Instance().Organization());
            return PartialView();
        }

        #endregion

        #region 设置组织信息

        /// <summary>
        /// 编辑组织信息
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        [HttpGet]
        public PartialViewResult _EditOrganization(long organizationId)
        {
            var currentUser = UserContext.CurrentUser;
            if (!Authorizer.Instance().Organization_Manage(organizationId))
            {
                return this.NoPermissionResult() as PartialViewResult;
            }
            var organization = organizationService.Get(organizationId);
            // The view model copies the stored values, so the form opens already filled with the
            // current name, description, public flag and person in charge.
            var model = new OrganizationVM
                {
                    Description = organization.Description,
                    Id = organization.Id,
                    IsPublic = organization.IsPublic,
                    Name = organization.Name,
                    UserInCharge_UserId = organization.UserInCharge
                };
            return PartialView(model);
        }
        [HttpPost]
        public JsonResult _EditOrganization(long id, string description, bool isPublic)
        {
            var currentUser = UserContext.CurrentUser;
            if (!Authorizer.Instance().Organization_Manage(id))
            {
                return this.NoPermissionResult() as JsonResult;
            }
            var organization = organizationService.Get(id);
            if (organization == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "编辑失败"));
            }
            // Only the description and the public flag are changed; the name and person in charge
            // stay as stored, whatever the form showed.
            organization.Description = description;
            organization.IsPublic = isPublic;
            organizationService.UpdateOrgnization(organization);
            return Json(new SystemMessageData(SystemMessageType.Success, "编辑成功"));
        }

        /// <summary>
        /// logo img
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="logoId"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _EditOrganizationLogo(long organizationId, long logoId)
        {
            if (!Authorizer.Instance().Organization_Manage(organizationId))
            {
                return this.NoPermissionResult() as JsonResult;
            }

            var organization = organizationService.Get(organizationId);
            if (organization == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "编辑失败"));
            }
            // The logo id is saved whatever its value; only the reply depends on it, so 0 or a
            // negative id is stored and then reported as a failure.
            organization.Logo = logoId;
            organizationService.UpdateOrgnization(organization);
            if (logoId > 0)
            {
                return Json(new SystemMessageData(SystemMessageType.Success, "更换Logo成功"));
            }
            else
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "更换Logo失败"));
            }
        }

        /// <summary>
        /// 设置管理员窗口
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public PartialViewResult _SetManagers(long organizationId)
        {
            if (!Authorizer.Instance().Organization_Manage(organizationId))
            {
                return this.NoPermissionResult() as PartialViewResult;
            }

            ViewData["organizationId"] = organizationId;
            // The current manager ids are passed so the view starts from the existing set.
            ViewData["managerIds"] = userService.GetTeamManagerIds(organizationId, false);
            return PartialView();
        }
        /// <summary>
        /// 更新管理员
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="managerIds_UserId"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _SetManagers(long organizationId, List<long> managerIds_UserId)
        {
            if (!Authorizer.Instance().Organization_Manage(organizationId))
            {
                return this.NoPermissionResult() as JsonResult;
            }

            // A post with no ids binds to null; turning it into an empty list means every current
            // manager is removed.
            if (managerIds_UserId == null)
            {
                managerIds_UserId = new List<long>();
            }
            var oldManagerIds = userService.GetTeamManagerIds(organizationId, false);

            // The limit is checked before any change, so a list of four or more ids leaves the
            // managers untouched.
            if (managerIds_UserId.Count() > 3)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "管理员最多可设置三人"));
            }

            // The old and new lists are diffed so only changes are written. Example: old {1,2} and
            // new {2,3} remove manager 1, keep 2 and try to add 3.
            IEnumerable<long> elementsToRemove = new List<long>();
            if (oldManagerIds != null && oldManagerIds.Count() > 0)
            {
                elementsToRemove = oldManagerIds.Except(managerIds_UserId);
            }

            // Removals run first and are not conditional, so they are saved even if some additions
            // are refused below.
            foreach (var n in elementsToRemove)
            {
                userService.SetTeamManager(n, organizationId, false);
            }


            List<long> userIdNotBelongToOrganization = new List<long>();
            var elementsToAdd = managerIds_UserId.Except(oldManagerIds);
            foreach (var userId in elementsToAdd)
            {
                // A new id is promoted only if the user already belongs to the team; other ids are
                // collected for the error message instead of failing the request.
                if (userService.IsTeamMember(userId, organizationId))
                {
                    userService.SetTeamManager(userId, organizationId, true);
                }
                else
                {
                    userIdNotBelongToOrganization.Add(userId);
                }
            }

            // When some ids were skipped, the removals and valid additions are already saved, yet
            // the reply is an error listing each skipped user's TrueName in brackets.
            if (userIdNotBelongToOrganization.Count() > 0)
            {
                var noPermissionUsers = userService.GetUsers(userIdNotBelongToOrganization);

                StringBuilder message = new StringBuilder();
                message.Append("因为不是本团队的成员,以下用户未能设置为管理员: ");
                foreach (var noPermissionUser in noPermissionUsers)
                {
                    message.Append("[" + noPermissionUser.TrueName + "]");
                }
                return Json(new SystemMessageData(SystemMessageType.Error, message.ToString()));
            }

            return Json(new SystemMessageData(SystemMessageType.Success, "设置成功"));
        }
        #endregion

        #region 公告
        public PartialViewResult _Announcement(long organizationId, int pageIndex = 1)
        {
            var currentUser = UserContext.CurrentUser;

            // Only passes the id on; the list itself is loaded by _AnnouncementList, which does
            // the permission check.
            ViewData["organizationId"] = organizationId;
            return PartialView();
        }
        public PartialViewResult _AnnouncementList(long organizationId, int pageIndex = 1)
        {
            var organization = organizationService.Get(organizationId);
            // A missing organization and a lack of view rights both lead to NoPermissionResult.
            if (organization == null || !Authorizer.Instance().Organization_View(organization))
            {
                return this.NoPermissionResult() as PartialViewResult;
            }
            // Pages of 3, with pageIndex taken from the request; for example, pageIndex 2 asks for
            // the 4th to 6th announcements.
            int pageSize = 3;
            var announcements = announcementService.GetOwnerAnnouncements(TenantTypeIds.Instance().Organization(), organizationId, pageSize, pageIndex);
            ViewData["organizationId"] = organizationId;
            return PartialView(announcements);
        }

        /// <summary>
        /// 创建公告
        /// </summary>
        /// <param name="organizationId"></param>
        /// <param name="announcementBody"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _CreateAnnouncement(long organizationId, string announcementBody)
        {
            var currentUser = UserContext.CurrentUser;
            if (!Authorizer.Instance().Organization_Manage(organizationId))
            {
                return this.NoPermissionResult() as JsonResult;
            }

            // DateExpired is 100 years after creation, so in practice the announcement does not
            // expire. Subject is the organization tenant type id followed by 公告, and Url is left
            // empty.
            Core.Components.Announcements.Announcement announcement = new Core.Components.Announcements.Announcement()
            {
                Body = announcementBody,
                DateCreated = DateTime.UtcNow,
                DateExpired = DateTime.UtcNow.AddYears(100),
                OwnerId = organizationId,
                TenantTypeId = TenantTypeIds.Instance().Organization(),
                Subject = TenantTypeIds.Instance().Organization() + "公告",
                Url = "",
                UserId = currentUser.UserId
            };

            announcementService.Create(announcement);
            // On success the reply carries the announcement body as its message text, not a fixed
            // success string.
            return Json(new SystemMessageData(SystemMessageType.Success, announcement.Body));
        }

        [HttpPost]
        public JsonResult _DeleteAnnouncement(long announcementId)
        {
            var announcement = announcementService.Get(announcementId);
            if (announcement == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "删除失败"));
            }
            // The tenant type is checked first, so an announcement that does not belong to an
            // organization is refused before OwnerId is ever treated as an organization id for
            // Organization_Manage.
            if (announcement.TenantTypeId != TenantTypeIds.Instance().Organization() || !Authorizer.Instance().Organization_Manage(announcement.OwnerId))
            {
                return this.NoPermissionResult() as JsonResult;
            }

            announcementService.Delete(announcementId);
            return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
        }
        #endregion

        #region 子菜单

        /// <summary>
        /// Builds the team sub-menu in the order given by the numbers 1 to 4. Home and members are
        /// always present, while tasks and the knowledge base appear only when their applications
        /// are installed. The menu is then stored on pageManager.ChildMenu.
        /// </summary>
        void BuildMenu(Core.Components.Organizations.Organization organization)
        {
            var menuItems = navigationManager.BuildMenu(builder =>
            {
                builder.Add("首页", 1,
                item => item.Action("Home", "Organization", RouteRegistration.Area, new RouteValueDictionary() { { "id", organization.Id } }).Icon("icon-home"));

                // The task entry points to another application's controller and area and passes
                // the organization as tenantId along with the organization tenant type.
                if (Brivivel.Environment.ApplicationManager.IsApplicationInstalled("Brivivel.Task"))
                {
                    builder.Add("任务", 2,
                    item => item.Action("TenantCalendarTasks", "Task", "Brivivel.Task", new RouteValueDictionary() { 
                    { "tenantId", organization.Id },
                    {"tenantTypeId",TenantTypeIds.Instance().Organization()}}).IsAjax().Icon("icon-signup"));

                }

                builder.Add("成员", 3,
                item => item.Action("OrganizationMemberList", "Organization", RouteRegistration.Area, new RouteValueDictionary() { { "id", organization.Id } }).IsAjax().Icon("icon-users"));

                if (Brivivel.Environment.ApplicationManager.IsApplicationInstalled("Brivivel.KB"))
                {
                    builder.Add("文库", 4,
                    item => item.Action("TeamKnowledgeBase", "KB", "Brivivel.KB", new RouteValueDictionary() { 
                    { "teamId", organization.Id },
                        {"tenantTypeId",TenantTypeIds.Instance().Organization()}}).IsAjax().Icon("icon-drawer3"));
                }


            });
            // CheckSelected compares the items with the current Request to mark the active entry,
            // and must run after the builder has produced every item.
            menuItems = navigationManager.CheckSelected(menuItems, Request);
            pageManager.ChildMenu = menuItems;
        }

        #endregion

        #region 组织树
        [Widget("_Organizations", "组织树")]
        public ActionResult _Organizations()
        {
            // The widget view only gets the company id; the tree itself comes from _OrgsTreeData.
            ViewData["companyId"] = organizationService.GetCompanyId();
            return View();
        }
        /// <summary>
        /// 组织树数据
        /// </summary>
        /// <param name="selectedId">当前选择的组织id</param>
        /// <param name="showLeavedOrg">是否显示停用的组织</param>
        /// <returns></returns>
        public JsonResult _OrgsTreeData(long selectedId = 0, bool showLeavedOrg = false)
        {
            var organizations = organizationService.GetAllOrganization();

            // Nodes marked open are every depth-0 organization plus, when selectedId is given, all
            // of its parents. Example: selecting 7 whose parents are 3 and 1 opens the roots, 3
            // and 1.
            var organizationIdsToOpen = organizations.Where(n => n.Depth == 0).Select(n => n.Id).ToList();
            if (selectedId > 0)
            {
                var parentOrganizations = organizationService.GetParentOrganizations(selectedId);
                if (parentOrganizations != null && parentOrganizations.Count() > 0)
                {
                    organizationIdsToOpen.AddRange(parentOrganizations.Select(n => n.Id));
                }
            }

            // Ids are sent as strings, with pId taken from ParentId, so the client can link each
            // node to its parent by matching pId to id.
            var model = organizations.Select(n => new OrganizationZTreeVM()
            {
                id = n.Id.ToString(),
                pId = n.ParentId.ToString(),
                name = n.Name,
                open = organizationIdsToOpen.Contains(n.Id) ? true : false
            }).ToList();

            // The leaved organization is always taken out of its place in the list and added back
            // only when showLeavedOrg is true, so when shown it comes last.
            var leavedOrgInList = model.Find(n => n.id == organizationService.GetLeavedId().ToString());
            model.Remove(leavedOrgInList);
            if (showLeavedOrg)
            {
                model.Add(leavedOrgInList);
            }

            return Json(model, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// 公司架构图,不做展开折叠处理.一直显示
        /// </summary>
        /// <returns></returns>
        public JsonResult _CompanyTreeData()
        {
            // For the company chart the leaved organization is always left out, and no node
            // carries an open flag because the chart is never collapsed.
            var organizations = organizationService.GetAllOrganization().
                                Where(n => n.Id != organizationService.GetLeavedId());

            var model = organizations.
                Select(n => new OrganizationZTreeVM()
            {
                id = n.Id.ToString(),
                pId = n.ParentId.ToString(),
                name = n.Name,
                logo = SiteUrls.Instance().OrganizationLogo(n.Logo, true)
            }).ToList();

            return Json(model, JsonRequestBehavior.AllowGet);
        }
        #endregion
    }
}
