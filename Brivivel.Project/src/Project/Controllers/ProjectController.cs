/*
 * Serves the project pages and the AJAX endpoints behind them: the project home, the member list,
 * create, edit and delete, status and progress changes, manager assignment and announcements. Most
 * actions follow the same path. They load the project through projectService, ask
 * Authorizer.Instance() for a view, manage or delete right, put data into ViewData, and return a
 * view, a partial view, or a SystemMessageData wrapped in Json for script callers. The services
 * are public settable properties supplied from outside the controller. Home also calls BuildMenu,
 * which stores the project's side menu in pageManager.ChildMenu for the current request.
 */
using Brivivel.Project.Extensions;
using Brivivel.Project.Models;
using Brivivel.Core;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Security.Authorize;
using Brivivel.Project.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Brivivel.Core.Components.Announcements;
using Brivivel.Core.Components.Activities;
using System.Text;
using Brivivel.Project.ViewModels;
using Brivivel.UI.Navigations;
using System.Web.Routing;
using Brivivel.Mvc.Page;
using Brivivel.Database.Paging;
using Brivivel.Events;

namespace Brivivel.Project.Controllers
{
	/// <summary>
	/// The attribute sits on the class, so it applies to every action below, including those that
	/// also run their own project permission checks.
	/// </summary>
	[UserAuthorize]
	public class ProjectController : Controller
	{
		/// <summary>
		/// The services are reached only through these settable properties; every action assumes
		/// they were assigned before it runs.
		/// </summary>
		public UserService userService { get; set; }

		public ProjectService projectService { get; set; }

		public AnnouncementService announcementService { get; set; }

		public ActivityService activityService { get; set; }

		public NavigationManager navigationManager { get; set; }

		public PageManager pageManager { get; set; }

		#region 项目首页

		/// <summary>
		/// tab and selectedKbId are only passed through to the view; the default tab is
		/// "teamActivities".
		/// </summary>
		public ActionResult Home(long id, string tab = "teamActivities", long? selectedKbId = null)
		{
			var project = projectService.Get(id);
			if (project == null)
			{
				return HttpNotFound();
			}

			ViewData["project"] = project;
			
			var authService = Authorizer.Instance();
			if (!authService.Project_View(project))
			{
				return this.NoPermissionResult();
			}

			// Asks for page 1 with a page size of 1, so at most one announcement comes back, and
			// only that first element reaches the view.
			var announcements = announcementService.GetOwnerAnnouncements(TenantTypeIds.Instance().Project(), id, 1, 1);
			if (announcements != null && announcements.Any())
			{
				ViewData["announcement"] = announcements.ElementAt(0);
			}

			var userMembers = userService.GetTeamMembers(id, true, 10);
			ViewData["userMembers"] = userMembers;

			// The count comes from its own call, so it does not depend on how many members the
			// list above returns.
			ViewData["memberCount"] = userService.GetTeamMemberCount(project.Id, TenantTypeIds.Instance().Project());
			
			ViewData["tab"] = tab;
			ViewData["selectedKBId"] = selectedKbId;

			// BuildMenu reads the current Request, so it can only run inside an action.
			BuildMenu(project);

			return View();
		}

		#endregion

		#region ProjectMember

		/// <summary>
		/// Splits the team into leader, managers, spectators and the remaining members for the
		/// member tab.
		/// </summary>
		public ActionResult ProjectMembers(long projectId)
		{
			var project = projectService.Get(projectId);
			if (project == null)
			{
				return HttpNotFound();
			}

			var authService = Authorizer.Instance();
			if (!authService.Project_View(project))
			{
				return this.NoPermissionResult();
			}

			ViewData["project"] = project;

			var userLeader = userService.GetTeamLeader(projectId);

			ViewData["userLeader"] = userLeader;

			var userManagers = userService.GetTeamManagers(projectId, false);

			ViewData["userManagers"] = userManagers;

            var spectatorMembers = userService.GetSpectatorMembers(projectId);

            ViewData["spectatorMembers"] = spectatorMembers;

            // Except removes spectators from the member list so that each spectator appears in
            // only one group; the match uses the element type's equality.
            var userMembers = userService.GetTeamMembers(projectId, false).Except(spectatorMembers);

			ViewData["userMembers"] = userMembers;

			return View();
		}

		#endregion

		#region 项目添加删除修改

		/// <summary>
		/// 创建项目
		/// </summary>
		/// <returns></returns>
		[HttpGet]
		public PartialViewResult _CreateProject()
		{
			// Defaults for the new-project form: start now, finish one day later, public, not
			// started.
			var project = new ProjectVM
			{ 
				DateStarted = DateTime.UtcNow,
				DateToFinish = DateTime.UtcNow.AddDays(1) ,
				IsPublic = true,
				Status = ProjectStatus.NotStart,
				
			};
			// Creation reuses the edit partial view with this fresh model.
			return PartialView("_EditProject", project);
		}

		[HttpPost]
		public JsonResult _CreateProject(ProjectVM projectVM, bool isStartedNow = false)
		{
			// The form's dates are turned into UTC here; the edit GET turns stored dates back to
			// local time, so both directions must stay in step.
			var project = new ProjectEntity
			{
				Name = projectVM.Name,
				UserInCharge = projectVM.UserInCharge_UserId,
				UserCreated = UserContext.CurrentUser.UserId,
				DateStarted = projectVM.DateStarted.ToUniversalTime(),
				DateToFinish = projectVM.DateToFinish.ToUniversalTime(),
				DateCreated = DateTime.UtcNow,
				DateModified = DateTime.UtcNow,
				Description = projectVM.Description,
				IsPublic = projectVM.IsPublic,
				Status = ProjectStatus.NotStart,
				UserModified = UserContext.CurrentUser.UserId
			};

			// Starting at once overrides both the status and the submitted start date with the
			// current time.
			if (isStartedNow)
			{
				project.Status = ProjectStatus.Started;
				project.DateStarted = DateTime.UtcNow;
			}
			
			// Drops the person in charge from the member ids so they are not passed to Create as
			// an ordinary member as well. Example: members [5, 7] with person in charge 5 become
			// [7]. MemberIds_UserId must be non-null at this point.
			projectVM.MemberIds_UserId = projectVM.MemberIds_UserId.Where(n => n != project.UserInCharge).ToList();
			var otherMembers = !projectVM.MemberIds_UserId.Any() ? new List<long>() : projectVM.MemberIds_UserId;

			// Spectators are optional; when none are submitted, Create receives null instead of a
			// list.
			if (projectVM.Spectators_UserId != null && projectVM.Spectators_UserId.Any())
			{
				// The person in charge is also removed from the spectators, in the same way as
				// from the members.
				projectVM.Spectators_UserId = projectVM.Spectators_UserId.Where(n => n != project.UserInCharge).ToList();
				var spectators = !projectVM.Spectators_UserId.Any() ? new List<long>() : projectVM.Spectators_UserId;

				projectService.Create(project, otherMembers, spectators);
			}
			else
			{
				projectService.Create(project, otherMembers, null);
			}
			
			return Json(new SystemMessageData(SystemMessageType.Success, "新建项目成功"));
		}

		/// <summary>
		/// 编辑项目
		/// </summary>
		/// <returns></returns>
		[HttpGet]
		public PartialViewResult _EditProject(long projectId)
		{
			var project = projectService.Get(projectId);
			var currentUser = UserContext.CurrentUser;

			var authService = Authorizer.Instance();
			if (!authService.Project_Manage(project.Id))
			{
				return this.NoPermissionResult() as PartialViewResult;
			}

			// Rebuilds the form model from the stored project, converting its dates to local time
			// and reading the current members and spectators from userService.
			var projectVM = new ProjectVM
			{
				Id = project.Id,
				Name = project.Name,
				UserInCharge_UserId = project.UserInCharge,
				MemberIds_UserId = userService.GetTeamMembers(projectId, false, false, null).Select(n => n.UserId).ToList(),
				Spectators_UserId = userService.GetSpectatorMemberIds(projectId),
				DateStarted = project.DateStarted.ToLocalTime(),
				DateToFinish = project.DateToFinish.ToLocalTime(),
				Description = project.Description,
				IsPublic = project.IsPublic,
			};

			// The user entity for the person in charge is passed separately so the view can show
			// it next to the id.
			ViewData["userInChargeEntity"] = userService.GetUser(project.UserInCharge);
			return PartialView(projectVM);
		}

		[HttpPost]
		public JsonResult _EditProject(ProjectVM projectVM, bool isStartedNow = false)
		{
			var dbProject = projectService.Get(projectVM.Id);
			if (dbProject == null )
			{
				return Json(new SystemMessageData(SystemMessageType.Error, "编辑的项目不存在"));
			}
			// Later steps work on copies and not on the instance that Get returned; changedProject
			// below is a second copy that takes the form values.
			dbProject = dbProject.Clone();

			var authService = Authorizer.Instance();
			if (!authService.Project_Manage(dbProject.Id))
			{
				return this.NoPermissionResult() as JsonResult;
			}

			var currentUser = UserContext.CurrentUser;

			var changedProject = dbProject.Clone();
			changedProject.Name = projectVM.Name;
			changedProject.UserInCharge = projectVM.UserInCharge_UserId;
			changedProject.DateStarted = projectVM.DateStarted.ToUniversalTime();
			changedProject.DateToFinish = projectVM.DateToFinish.ToUniversalTime();
			changedProject.Description = projectVM.Description;
			changedProject.IsPublic = projectVM.IsPublic;
			changedProject.UserModified = currentUser.UserId;
			// Behaves the same as on create: status becomes Started and the start date becomes
			// now.
			if (isStartedNow)
			{
				changedProject.Status = ProjectStatus.Started;
				changedProject.DateStarted = DateTime.UtcNow;
			}
			
			// Filters out the person in charge from the members and spectators in the same way as
			// on create, then hands the new sets to UpdateForUserInteam.
			projectVM.MemberIds_UserId = projectVM.MemberIds_UserId.Where(n => n != changedProject.UserInCharge).ToList();
			var memberUserIds = !projectVM.MemberIds_UserId.Any() ? new List<long>() : projectVM.MemberIds_UserId;

			if (projectVM.Spectators_UserId != null && projectVM.Spectators_UserId.Any())
			{
				projectVM.Spectators_UserId = projectVM.Spectators_UserId.Where(n => n != changedProject.UserInCharge).ToList();
				var spectatorUserIds = !projectVM.Spectators_UserId.Any() ? new List<long>() : projectVM.Spectators_UserId;

				projectService.UpdateForUserInteam(changedProject, memberUserIds, spectatorUserIds);
			}
			else
			{
				projectService.UpdateForUserInteam(changedProject, memberUserIds, null);				
			}
			
			return Json(new SystemMessageData(SystemMessageType.Success, "修改成功"));
		}

		[HttpPost]
		public JsonResult _EditProjectLogo(long projectId, long logoId)
		{
			var project = projectService.Get(projectId);
			if (project == null)
			{
				return Json(new SystemMessageData(SystemMessageType.Error, "编辑的项目不存在"));
			}

			var currentUser = UserContext.CurrentUser;

			var authService = Authorizer.Instance();
			if (!authService.Project_Manage(project.Id))
			{
				return this.NoPermissionResult() as JsonResult;
			}
			// Writes the new logo id onto the loaded project and saves it through Update.
			project.Logo = logoId;
			projectService.Update(project);
			
			if (logoId > 0)
			return Json(new SystemMessageData(SystemMessageType.Success, "更换Logo成功"));
			return Json(new SystemMessageData(SystemMessageType.Error, "更换Logo失败"));
		}

		/// <summary>
		/// 更改项目状态
		/// </summary>
		/// <param name="projectId"></param>
		/// <param name="projectStatus"></param>
		/// <returns></returns>
		[HttpPost]
		public JsonResult _UpdateProjectStatus(long projectId, ProjectStatus projectStatus)
		{
			var operation = UserContext.CurrentUser;

			var authService = Authorizer.Instance();
			if (!authService.Project_Manage(projectId))
			{
				return this.NoPermissionResult() as JsonResult;
			}
			// Only Started and Finished lead to a service call. Any other status changes nothing
			// and still returns success with the current progress.
			if (projectStatus == ProjectStatus.Started)
			{
				projectService.StartProject(projectId, operation.UserId);
			}
			else if (projectStatus == ProjectStatus.Finished)
			{
				projectService.FinishProject(projectId, operation.UserId);
			}

			// The project is read again after the service call so the returned progress reflects
			// whatever StartProject or FinishProject changed.
			var project = projectService.Get(projectId).Clone();

			return Json(new SystemMessageData(SystemMessageType.Success, project.Progress.ToString()));
		}

		/// <summary>
		/// 删除项目
		/// </summary>
		/// <param name="projectId"></param>
		/// <returns></returns>
		[HttpPost]
		public JsonResult _DeleteProject(long projectId)
		{
			var currentUser = UserContext.CurrentUser;

			var authService = Authorizer.Instance();
			// The delete right is checked by id before the project is loaded.
			if (!authService.Project_Delete(projectId))
			{
				return this.NoPermissionResult() as JsonResult;
			}

			var project = projectService.Get(projectId);

			// Delete reports success as a bool, and that value alone picks the message.
			if (projectService.Delete(project))
			{
				return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
			}
			else
			{
				return Json(new SystemMessageData(SystemMessageType.Error, "删除失败"));
			}
		}

		/// <summary>
		/// 管理员更改项目进度
		/// </summary>
		/// <param name="projectId"></param>
		/// <returns></returns>
		[HttpGet]
		public PartialViewResult _UpdateProgress(long projectId)
		{
			var currentUser = UserContext.CurrentUser;

			var authService = Authorizer.Instance();
			// A copy of the project is the model for the progress form.
			var project = projectService.Get(projectId).Clone();
			if (!authService.Project_Manage(project.Id))
			{
				return this.NoPermissionResult() as PartialViewResult;
			}

			return PartialView(project);
		}

		[HttpPost]
		public JsonResult _UpdateProgress(long projectId, int progress)
		{
			var currentUser = UserContext.CurrentUser;

			var project = projectService.Get(projectId).Clone();
			
			var authService = Authorizer.Instance();
			if (!authService.Project_Manage(projectId))
			{
				return this.NoPermissionResult() as JsonResult;
			}
			// Sets the submitted progress on a copy, saves it, and echoes the value back in the
			// success message.
			project.Progress = progress;
			projectService.Update(project);

			return Json(new SystemMessageData(SystemMessageType.Success, progress.ToString()));
		}

		#endregion

		#region 管理员

		/// <summary>
		/// GET form for choosing managers, filled with the current manager ids.
		/// </summary>
		public PartialViewResult _SetManagers(long projectId)
		{
			var authService = Authorizer.Instance();
			if (!authService.Project_Manage(projectId))
			{
				return this.NoPermissionResult() as PartialViewResult;
			}
			ViewData["projectId"] = projectId;
			ViewData["managerIds"] = userService.GetTeamManagerIds(projectId, false);
			return PartialView();
		}

		[HttpPost]
		public JsonResult _SetManagers(long projectId, List<long> managerIds_UserId)
		{
			var authService = Authorizer.Instance();
			if (!authService.Project_Manage(projectId))
			{
				return this.NoPermissionResult() as JsonResult;
			}

			// A missing list counts as empty, so every current manager is demoted.
			managerIds_UserId = managerIds_UserId ?? new List<long>();

			var allManagerIds = userService.GetTeamManagerIds(projectId, false);

			// The limit is checked against the submitted list, which is the full set of managers
			// wanted after this request.
			if (managerIds_UserId.Count() > 3)
			{
				return Json(new SystemMessageData(SystemMessageType.Error, "管理员最多可设置三人"));
			}

			//取消设置管理员
			var diffAdminIdes = new List<long>();

			// Managers who are not in the submitted list are demoted. Example: current {1, 2} and
			// submitted {2, 3} demote 1, keep 2, and try to promote 3.
			if (allManagerIds != null && allManagerIds.Count() > 0)
			{
				diffAdminIdes = allManagerIds.Except(managerIds_UserId).ToList();
			}

			foreach (var diff in diffAdminIdes)
			{
				userService.SetTeamManager(diff, projectId, false);
			}

			var noUserIds = new List<long>();
			var newManagerIds = managerIds_UserId.Except(allManagerIds);
			foreach (var newAdmin in newManagerIds)
			{
				// Only existing team members can be promoted; the other ids are collected for the
				// error reply.
				if(userService.IsTeamMember(newAdmin, projectId))
				userService.SetTeamManager(newAdmin, projectId, true);
				else
				noUserIds.Add(newAdmin);
			}

			// By this point the demotions and the valid promotions are already saved. The error
			// only lists the users who were skipped, each TrueName in brackets.
			if (noUserIds.Count() > 0)
			{
				var noUsers = userService.GetUsers(noUserIds);

				var sb = new StringBuilder();
				sb.Append("因为不是本团队的成员,以下用户未能设置为管理员: ");
				foreach (var user in noUsers)
				{
					sb.Append("[" + user.TrueName + "]");
				}
				return Json(new SystemMessageData(SystemMessageType.Error, sb.ToString()));
			}

			return Json(new SystemMessageData(SystemMessageType.Success, "设置成功"));
		}

		#endregion

		public ActionResult Index()
		{
			return View();
		}

		#region 后台展示
		/// <summary>
		/// 我负责的项目, 我创建的项目, 我参与的项目，我关注的项目
		/// </summary>
		/// <returns></returns>
		public ActionResult MyProjectList()
		{
			// Uses the Related relation, which the summary above describes as the projects the
			// user leads, created, joins or follows.
			var projects = projectService.GetUserRelatedProjects(UserContext.CurrentUser.UserId, ProjectUserRelation.Related);

			return View(projects);
		}

		public ActionResult MySpectatorProjectList()
		{
			var projects = projectService.GetSpectatorProjects(UserContext.CurrentUser.UserId);

			return View(projects);
		}

		/// <summary>
		/// Paged list of the current user's finished projects, 15 per page starting at page 1.
		/// </summary>
		public ActionResult MyFinishedProjectList(int pageSize = 15, int pageIndex = 1)
		{
			var projects = projectService.GetUserFinishedProjects(UserContext.CurrentUser.UserId, pageSize, pageIndex);

			return View(projects);
		}

		/// <summary>
		/// Returns the announcement container with only the project id; the list itself comes from
		/// _AnnouncementList.
		/// </summary>
		public PartialViewResult _Announcement(long projectId, int pageIndex = 1)
		{
			var currentUser = UserContext.CurrentUser;

			ViewData["projectId"] = projectId;
			return PartialView();
		}

		public PartialViewResult _AnnouncementList(long projectId, int pageIndex = 1)
		{
			var project = projectService.Get(projectId);
			var authService = Authorizer.Instance();
			// A missing project and a missing view right give the same no-permission result.
			if (project == null || !authService.Project_View(project))
			{
				return this.NoPermissionResult() as PartialViewResult;
			}

			// The page size is fixed at 3 announcements.
			var pageSize = 3;
			var announcementDataset = announcementService.GetOwnerAnnouncements(
				TenantTypeIds.Instance().Project(), projectId, pageSize, pageIndex);

			ViewData["projectId"] = projectId;
			return PartialView(announcementDataset);
		}

		[HttpPost]
		public JsonResult _CreateAnnouncement(long projectId, string announcementBody)
		{
			var currentUser = UserContext.CurrentUser;

			var authService = Authorizer.Instance();
			if (!authService.Project_Manage(projectId))
			{
				return this.NoPermissionResult() as JsonResult;
			}

			// The expiry is set 100 years ahead, and the subject is the project tenant type id
			// with a fixed suffix. The success message returns the body so the caller can show it.
			var announcement = new Announcement
			{
				Body = announcementBody,
				DateCreated = DateTime.UtcNow,
				DateExpired = DateTime.UtcNow.AddYears(100),
				OwnerId = projectId,
				TenantTypeId = TenantTypeIds.Instance().Project(),
				Subject = TenantTypeIds.Instance().Project() + "公告",
				Url = "",
				UserId = currentUser.UserId
			};

			announcementService.Create(announcement);

			return Json(new SystemMessageData(SystemMessageType.Success, announcement.Body));
		}

		[HttpPost]
		public JsonResult _DeleteAnnouncement(long announcementId)
		{
			var currentUser = UserContext.CurrentUser;

			var announcement = announcementService.Get(announcementId);
			if (announcement == null)
			{
				return Json(new SystemMessageData(SystemMessageType.Error, "删除失败"));
			}

			var authService = Authorizer.Instance();
			// Permission is checked against the announcement's OwnerId, which is used here as the
			// project id.
			if (!authService.Project_Manage(announcement.OwnerId))
			{
				return this.NoPermissionResult() as JsonResult;
			}

			announcementService.Delete(announcementId);

			return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
		}

		/// <summary>
		/// Limits the body to 3000 UTF-8 bytes, not characters: 1000 three-byte characters pass and
		/// 1001 fail. A null or empty body fails.
		/// </summary>
		private bool ValidateContentLength(string body)
		{
			if (String.IsNullOrEmpty(body)) return false;

			int contentLength = System.Text.Encoding.UTF8.GetBytes(body).Length;
			return contentLength <= 3000;
		}

		#endregion


		/// <summary>
		/// Builds the project side menu in order 1 to 4. The Task and KB entries appear only when
		/// those applications are installed, and every entry except the home page is flagged
		/// IsAjax.
		/// </summary>
		private void BuildMenu(ProjectEntity project)
		{
			var items = navigationManager.BuildMenu(builder =>
			{
				builder.Add("首页", 1, item => item.Action("Home", "Project", RouteRegistration.Area, new RouteValueDictionary { { "id", project.Id } }).Icon("icon-home"));

				if (Brivivel.Environment.ApplicationManager.IsApplicationInstalled("Brivivel.Task"))
				{
					builder.Add("任务", 2, item => item.Action("TenantListTasks", "Task", "Brivivel.Task", new RouteValueDictionary { { "tenantId", project.Id }, { "tenantTypeId", TenantTypeIds.Instance().Project() } }).IsAjax().Icon("icon-signup"));
				}

				builder.Add("成员", 3, item => item.Action("ProjectMembers", "Project", RouteRegistration.Area, new RouteValueDictionary { { "projectId", project.Id } }).IsAjax().Icon("icon-users"));

				if (Brivivel.Environment.ApplicationManager.IsApplicationInstalled("Brivivel.KB"))
				{
					builder.Add("文库", 4, item => item.Action("TeamKnowledgeBase", "KB", "Brivivel.KB", new RouteValueDictionary { { "teamId", project.Id }, { "tenantTypeId", TenantTypeIds.Instance().Project() } }).IsAjax().Icon("icon-drawer3"));
				}
			});

			// CheckSelected matches the items against the current Request to mark the active
			// entry, and the result becomes the page's child menu.
			items = navigationManager.CheckSelected(items, Request);

			pageManager.ChildMenu = items;
		}
	}
}
