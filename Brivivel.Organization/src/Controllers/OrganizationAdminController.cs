/*
 * Backs the admin pages for the organization tree, the users in each organization, positions and
 * roles, rendering views and partial views and answering posted forms with JSON SystemMessageData
 * results. Most editing flows are a pair of actions: the GET action builds a view model from the
 * stored entity, and the POST action with the same name copies the posted model back and saves it
 * through a service. The controller keeps no state of its own between requests; every read and
 * write goes through the service properties. The id returned by organizationService.GetLeavedId is
 * compared in several actions, so moving a user into that organization is treated as the user
 * leaving.
 */
using Brivivel.ControlPanel;
using Brivivel.Core;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Security.Authentication;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.Security.License;
using Brivivel.Core.ViewModels;
using Brivivel.Database.Paging;
using Brivivel.Mvc.Page;
using System;
using System.Linq;
using System.Web.Mvc;
using Brivivel.Core.Components.Positions;
using Brivivel.Core.Components.Permissions;
using Brivivel.Core.Components.Permissions.Models;

namespace Brivivel.Organization.Controllers
{
    [AdminAuthorize]
    [PageTitle("组织管理")]
    public class OrganizationAdminController : Controller
    {
        #region ====服务属性==============
        /// <summary>
        /// Actions call these properties without null checks, so each one used by an action must be
        /// set before a request reaches the controller.
        /// </summary>
        public UserService userService { get; set; }
        public IAuthenticationService authenticationService { get; set; }
        public OrganizationService organizationService { get; set; }
        public PositionService positionService { get; set; }
        public PermissionService permissionService { get; set; }
        #endregion
        #region ==============组织管理==================
        public ActionResult OrganizationManage()
        {
            // The view receives the leaved organization id so it can tell that organization apart
            // from ordinary ones.
            ViewBag.LeavedOrgId = organizationService.GetLeavedId();
            return View();
        }

        /// <summary>
        /// Returns 404 when the organization id matches nothing; otherwise it shows one page of
        /// that organization's users, for example pageSize 20 and pageIndex 2 asks the service for
        /// the second block of up to 20 users.
        /// </summary>
        public ActionResult _OrganizationMembers(long organizationId, int pageSize = 20, int pageIndex = 1)
        {
            var organization = organizationService.Get(organizationId);
            if (organization == null)
            {
                return HttpNotFound();
            }
            var userPagingData = organizationService.GetPagingUsers(organizationId, pageSize, pageIndex);
            // Each paged user becomes a UserEditVM with one position lookup, made only when
            // PositionId has a value and giving an empty name otherwise, and one role query per
            // user.
            var viewUsers = userPagingData.Select(n => new UserEditVM()
            {
                userId = n.UserId,
                TrueName = n.TrueName,
                NickName = n.NickName,
                UserName = n.UserName,
                PositionName = n.PositionId.HasValue ? positionService.Get(n.PositionId.Value).Name : "",
                RoleNames = permissionService.GetUserInRoles(n.UserId).Select(x => x.RoleName)
            });
            // The mapped rows are wrapped in a new paging set whose PageIndex, PageSize and
            // TotalRecords are copied from the service result, so the pager reflects the full
            // query and not just the rows on this page.
            var viewPagingDataSet = new PagingDataSet<UserEditVM>(viewUsers)
            {
                PageIndex = userPagingData.PageIndex,
                PageSize = userPagingData.PageSize,
                TotalRecords = userPagingData.TotalRecords
            };
            // The partial view reads the organization, every role and the leaved organization id
            // from ViewData, next to the paged user model.
            ViewData["organization"] = organization;
            ViewData["roles"] = permissionService.GetRoles();
            ViewData["leavedOrgId"] = organizationService.GetLeavedId();
            return PartialView(viewPagingDataSet);
        }

        /// <summary>
        /// A positive organizationId loads that organization into the form for editing; otherwise a
        /// blank model is returned with only ParentOrganizationId set, so organizationId 0 and
        /// parentOrganizationId 5 open a create form under organization 5.
        /// </summary>
        [HttpGet]
        public PartialViewResult _EditOrganization(long organizationId = 0, long parentOrganizationId = 0)
        {
            OrganizationVM viewModel = null;
            if (organizationId > 0)
            {
                var organization = organizationService.Get(organizationId);
                viewModel = new OrganizationVM()
                {
                    Description = organization.Description,
                    Id = organization.Id,
                    IsPublic = organization.IsPublic,
                    UserInCharge_UserId = organization.UserInCharge,
                    Logo = organization.Logo,
                    Name = organization.Name,
                    ParentOrganizationId = organization.ParentId
                };
            }
            else
            {
                viewModel = new OrganizationVM()
                {
                    ParentOrganizationId = parentOrganizationId
                };
            }
            return PartialView(viewModel);
        }

        /// <summary>
        /// A positive Id updates an existing organization and answers "edit succeeded"; otherwise a
        /// new child is created under ParentOrganizationId and the create result decides the
        /// message.
        /// </summary>
        [HttpPost]
        public JsonResult _EditOrganization(OrganizationVM organizationVM)
        {
            if (organizationVM.Id > 0)
            {
                var orgExists = organizationService.Get(organizationVM.Id);
                // The sibling name check only runs when Depth is above 0, and it compares trimmed
                // names, so renaming to " Sales " fails when another child of the same parent is
                // named "Sales"; the organization's own Id is excluded so keeping its current name
                // passes.
                if (orgExists.Depth > 0)
                {
                    var orgs = organizationService.GetChildOrganizations(orgExists.ParentId).Where(n => n.Name.Trim() == organizationVM.Name.Trim() && n.Id != organizationVM.Id);
                    if (orgs.Any())
                    {
                        return Json(new SystemMessageData(SystemMessageType.Error, "编辑失败,同级部门之间已经存在该部门名"));
                    }
                }
                // A person in charge is accepted only when userService.IsTeamMember confirms them
                // for this organization; leaving the field empty skips the check and clears
                // UserInCharge.
                if (organizationVM.UserInCharge_UserId.HasValue)
                {
                    if (!userService.IsTeamMember(organizationVM.UserInCharge_UserId.Value, organizationVM.Id))
                    {
                        return Json(new SystemMessageData(SystemMessageType.Error, "只有当前部门的直属成员才能被指定为负责人"));
                    }
                }
                // The stored organization is cloned and only Description, IsPublic, Logo, the
                // trimmed Name and UserInCharge are changed on the copy, so ParentId, Depth and
                // Path never change through this edit.
                var organization = organizationService.Get(organizationVM.Id).Clone();
                organization.Description = organizationVM.Description;
                organization.IsPublic = organizationVM.IsPublic;
                organization.Logo = organizationVM.Logo;
                organization.Name = organizationVM.Name.Trim();
                organization.UserInCharge = organizationVM.UserInCharge_UserId;

                organizationService.UpdateOrgnization(organization);
            }
            else
            {
                var parentOrg = organizationService.Get(organizationVM.ParentOrganizationId);
                // Depth and Path come from the parent: a parent with Path "/1/", Id 4 and Depth 1
                // gives the child Path "/1/4/" and Depth 2.
                var organization = new Brivivel.Core.Components.Organizations.Organization()
                {
                    Name = organizationVM.Name.Trim(),
                    Description = organizationVM.Description,
                    IsPublic = organizationVM.IsPublic,
                    Logo = organizationVM.Logo,
                    ParentId = parentOrg.Id,
                    Depth = parentOrg.Depth + 1,
                    Path = parentOrg.Path + parentOrg.Id + "/"
                };
                SystemMessageData message;
                // A false result from CreateOrganization is reported as an error, and the message
                // suggests a sibling with the same name as the likely cause.
                if (organizationService.CreateOrganization(organization))
                {
                    message = new SystemMessageData(SystemMessageType.Info, "添加成功");
                }
                else
                {
                    message = new SystemMessageData(SystemMessageType.Error, "部门添加失败,可能是同级部门之间已经存在该部门名");
                }
                return Json(message);
            }
            return Json(new SystemMessageData(SystemMessageType.Info, "编辑成功"));
        }

        [HttpPost]
        public JsonResult _DeleteOrganization(long organizationId)
        {
            // The service decides whether deletion is allowed; a false result is reported with a
            // message naming child organizations or direct members as the likely cause.
            if (organizationService.DeleteOrganization(organizationId))
            {
                return Json(new SystemMessageData(SystemMessageType.Info, "删除成功"));
            }
            return Json(new SystemMessageData(SystemMessageType.Error, "删除失败,可能是该部门拥有下级部门或者直属员工"));
        }
        #endregion
        #region ==========用户管理========
        [HttpGet]
        public PartialViewResult _EditUser(long userId)
        {
            // The edit form also receives all positions and roles so the user's PositionId and
            // RoleNames can be shown as choices.
            var user = userService.GetUser(userId);
            ViewData["positions"] = positionService.GetAll();
            ViewData["roles"] = permissionService.GetRoles();
            var userVM = new UserEditVM()
             {
                 userId = user.UserId,
                 UserName = user.UserName,
                 TrueName = user.TrueName,
                 NickName = user.NickName,
                 Email = user.Email,
                 ExtNumber = user.ExtNumber,
                 Mobile = user.Mobile,
                 PositionId = user.PositionId,
                 JoinDate = user.JoinDate,
                 RoleNames = permissionService.GetUserInRoles(userId).Select(n => n.RoleName)
             };
            return PartialView(userVM);
        }
        [HttpPost]
        public ActionResult _EditUser(UserEditVM editUserVM)
        {
            // Unless the current user's id is 1 or equals the edited user's id, editing a user who
            // is an administrator returns NoPermissionResult; targets who are not administrators
            // pass this check.
            if (UserContext.CurrentUser.UserId != 1 && UserContext.CurrentUser.UserId != editUserVM.userId)
            {
                if (Authorizer.Instance().IsAdministrator(editUserVM.userId))
                {
                    return this.NoPermissionResult();
                }
            }
            var user = userService.GetUser(editUserVM.userId);
            user.UserName = editUserVM.UserName;
            user.TrueName = editUserVM.TrueName;
            user.NickName = editUserVM.NickName;
            user.Email = editUserVM.Email;
            user.ExtNumber = editUserVM.ExtNumber;
            user.Mobile = editUserVM.Mobile;
            user.PositionId = editUserVM.PositionId;

            // A posted JoinDate is stored converted to UTC, and an empty one clears the stored
            // date.
            if (editUserVM.JoinDate != null)
            {
                user.JoinDate = editUserVM.JoinDate.Value.ToUniversalTime();
            }
            else
            {
                user.JoinDate = null;
            }
            userService.Update(user);
            // Roles are replaced and not merged: all existing roles are removed, then each posted
            // role is added, so a user with [a, b] who posts [b, c] ends with [b, c], and a null
            // RoleNames leaves the user with no roles.
            permissionService.RemoveUserInRole(editUserVM.userId);
            if (editUserVM.RoleNames != null)
            {
                foreach (var role in editUserVM.RoleNames)
                {
                    permissionService.AddUserInRole(editUserVM.userId, role);
                }
            }
            return Json(new SystemMessageData(SystemMessageType.Info, "编辑用户成功"));
        }
        [HttpGet]
        [UserCountConstraint]
        public PartialViewResult _CreateUser(long? organizationId)
        {
            // A missing or zero organizationId returns null instead of a form, since a new user
            // has to be placed in an organization.
            if (!organizationId.HasValue || organizationId.Value == 0)
            {
                return null;
            }
            ViewData["positions"] = positionService.GetAll();
            ViewData["roles"] = permissionService.GetRoles();
            return PartialView(new UserCreateVM() { OrganizationId = organizationId.Value });
        }
        [HttpPost]
        [UserCountConstraint]
        public JsonResult _CreateUser(UserCreateVM userVM)
        {
            var user = new Brivivel.Core.Components.Users.User()
            {
                UserName = userVM.UserName,
                TrueName = userVM.TrueName,
                NickName = userVM.NickName,
                Email = userVM.Email,
                ExtNumber = userVM.ExtNumber,
                Mobile = userVM.Mobile,
                PositionId = userVM.PositionId,
                Password = userVM.Password
            };
            if (userVM.JoinDate != null)
            {
                user.JoinDate = userVM.JoinDate.Value.ToUniversalTime();
            }
            else
            {
                user.JoinDate = null;
            }
            // User name and nickname uniqueness are checked before creation, in that order, and
            // the first one taken returns its own error.
            if (userService.IsUserNameExist(user.UserName))
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "用户名已经存在"));
            }
            if (userService.GetUserByNickName(user.NickName) != null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "昵称已经被占用"));
            }
            // The user is created directly inside userVM.OrganizationId, and each posted role name
            // is then added for the user's id.
            var user_result = userService.Create(user, userVM.OrganizationId);
            if (userVM.RoleNames != null)
            {
                foreach (var roleName in userVM.RoleNames)
                {
                    permissionService.AddUserInRole(user.UserId, roleName);
                }
            }
            // A null result from userService.Create is reported as failure.
            if (user_result == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "新建用户失败"));
            }

            return Json(new SystemMessageData(SystemMessageType.Info, "新建用户成功"));
        }
        [HttpGet]
        public PartialViewResult _ResetPassword(long? userId)
        {
            // Without a userId the action returns null instead of a form.
            if (!userId.HasValue)
            {
                return null;
            }
            var user = userService.GetUser(userId.Value);
            var viewModel = new UserEditVM(user);
            return PartialView(viewModel);
        }
        [HttpPost]
        public JsonResult _ResetPassword(long userId, string Password)
        {
            // The same rule as the user edit post: unless the current user's id is 1 or the target
            // is the current user, resetting an administrator's password returns
            // NoPermissionResult.
            if (UserContext.CurrentUser.UserId != 1 && UserContext.CurrentUser.UserId != userId)
            {
                if (Authorizer.Instance().IsAdministrator(userId))
                {
                    return this.NoPermissionResult() as JsonResult;
                }
            }
            // A non-positive userId returns null without calling ResetPassword.
            if (userId <= 0)
            {
                return null;
            }
            SystemMessageData message;
            // The service's boolean result chooses between the success and failure messages.
            if (userService.ResetPassword(userId, Password))
            {
                message = new SystemMessageData(SystemMessageType.Info, "密码重置成功");
            }
            else
            {
                message = new SystemMessageData(SystemMessageType.Error, "密码重置失败");
            }
            return Json(message);
        }
        [HttpPost]
        public JsonResult _MoveUser(long userId, long newOrganizationId)
        {
            // Checks run in order: a user moving their own account into the leaved organization is
            // refused first, then a move into the organization the user already belongs to is
            // refused, with a separate message when that organization is the leaved one.
            if (userId == UserContext.CurrentUser.UserId && newOrganizationId == organizationService.GetLeavedId())
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "这是您自己的账号，亲！"));
            }

            if (organizationService.GetOrganizationByUserId(userId).Id == newOrganizationId)
            {
                if (newOrganizationId == organizationService.GetLeavedId())
                {
                    return Json(new SystemMessageData(SystemMessageType.Error, "用户已经离职"));
                }
                return Json(new SystemMessageData(SystemMessageType.Error, "用户已经属于该部门"));
            }
            // After a successful move, a move into the leaved organization reports that the user
            // was banned and moved to departed staff, and any other target reports the new
            // organization's name.
            if (organizationService.MoveUser(userId, newOrganizationId))
            {
                if (newOrganizationId == organizationService.GetLeavedId())
                {
                    return Json(new SystemMessageData(SystemMessageType.Info, "用户已经被封禁并调整到[离职员工]"));
                }
                var org = organizationService.Get(newOrganizationId);
                return Json(new SystemMessageData(SystemMessageType.Info, string.Format("用户已经被调整到\"{0}\"", org.Name)));
            }
            return Json(new SystemMessageData(SystemMessageType.Error, "调整用户的部门失败"));
        }

        [HttpGet]
        public JsonResult ValidateUserName(String userName)
        {
            // Answers true when the user name is free and the error message string otherwise;
            // AllowGet is needed because MVC refuses JSON responses to GET requests without it.
            string message = string.Empty;
            // isLegal is true when the name is already taken, and that branch produces the
            // message.
            bool isLegal = userService.IsUserNameExist(userName);
            if (isLegal)
            {
                message = "该用户名已存在";
            }
            else
            {
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            return Json(message, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public JsonResult ValidateCreateNickName(string nickName)
        {
            // Same answer shape as ValidateUserName: true when no user has the nickname, otherwise
            // the error message string.
            string message = string.Empty;
            var isLegal = true;
            var user = userService.GetUserByNickName(nickName);
            if (user != null)
            {
                message = "该昵称已存在";
                isLegal = false;
            }
            if (isLegal)
            {
                return Json(true, JsonRequestBehavior.AllowGet);
            }

            return Json(message, JsonRequestBehavior.AllowGet);
        }
        #endregion
        #region ==========职位管理========
        [HttpGet]
        public ActionResult ManagePositions()
        {
            var positions = positionService.GetAll();
            return View(positions);
        }
        [HttpGet]
        public PartialViewResult EditPosition(long positionId = 0)
        {
            var posityionVM = new PositionVM();
            if (positionId > 0)
            {
                var postion = positionService.Get(positionId);
                posityionVM.Id = postion.Id;
                posityionVM.Name = postion.Name;
            }
            return PartialView(posityionVM);
        }
        [HttpPost]
        public JsonResult _EditPosition(PositionVM positionVM)
        {
            Brivivel.Core.Components.Positions.Position position;
            var message = string.Empty;
            // A positive Id renames the stored position; otherwise a new position is created with
            // the posted name; either way an info message is returned.
            if (positionVM.Id > 0)
            {
                position = positionService.Get(positionVM.Id);
                position.Name = positionVM.Name;
                positionService.Update(position);
                message = "编辑成功";
            }
            else
            {
                position = new Core.Components.Positions.Position() { Name = positionVM.Name };
                positionService.Create(position);
                message = "创建成功";
            }
            return Json(new SystemMessageData(SystemMessageType.Info, message));
        }
        [HttpPost]
        public JsonResult _DeletePosition(long positionId)
        {
            // Only a positive id calls Delete, and the success message is returned whether or not
            // the call was made.
            if (positionId > 0)
            {
                positionService.Delete(positionId);
            }
            return Json(new SystemMessageData(SystemMessageType.Info, "删除成功"));
        }
        #endregion
        #region ==============角色管理==================
        public ActionResult RolesManage()
        {
            var roles = permissionService.GetRoles();
            return View(roles);
        }
        [HttpGet]
        public PartialViewResult _EditRole(string roleName)
        {
            // A null or empty roleName opens a blank form for creating a role; otherwise the
            // existing role's RoleName and DisplayName are loaded.
            if (string.IsNullOrEmpty(roleName))
            {
                return PartialView(new RoleVM());
            }

            var role = permissionService.GetRole(roleName);
            var vm = new RoleVM()
            {
                RoleName = role.RoleName,
                DisplayName = role.DisplayName
            };
            return PartialView(vm);
        }

        [HttpPost]
        public JsonResult _CreateRole(RoleVM roleVM)
        {
            // RoleName is the role's key, so a name that GetRole already finds is rejected before
            // anything is created.
            if (permissionService.GetRole(roleVM.RoleName) != null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "角色标识已经存在"));
            }
            // Roles made here are never marked built-in and have ConnectToUser set to true.
            var r = new Role()
            {
                RoleName = roleVM.RoleName,
                DisplayName = roleVM.DisplayName,
                IsBuiltIn = false,
                ConnectToUser = true
            };
            permissionService.CreateRole(r);
            return Json(new SystemMessageData(SystemMessageType.Info, "角色创建成功"));
        }
        [HttpPost]
        public JsonResult _EditRole(RoleVM roleVM)
        {
            // RoleName only locates the role; DisplayName is the only field this edit changes, and
            // UpdateRole's result selects the message.
            Role r = permissionService.GetRole(roleVM.RoleName);
            r.DisplayName = roleVM.DisplayName;
            if (permissionService.UpdateRole(r))
            {
                return Json(new SystemMessageData(SystemMessageType.Info, "角色编辑成功"));
            }
            else
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "角色编辑失败"));
            }
        }
        [HttpPost]
        public JsonResult _DeleteRole(string roleName)
        {
            // The service decides whether the role can be deleted, and its boolean result selects
            // the message.
            if (permissionService.DeleteRole(roleName))
            {
                return Json(new SystemMessageData(SystemMessageType.Info, "角色删除成功"));
            }
            return Json(new SystemMessageData(SystemMessageType.Error, "角色删除失败"));

        }
        [HttpGet]
        public JsonResult ValidateRoleName(string roleName)
        {
            // Unlike the user name checks, this answers false, not a message, when the role name
            // already exists, and true when it is free.
            if (permissionService.GetRole(roleName) != null)
            {
                return Json(false, JsonRequestBehavior.AllowGet);
            }
            return Json(true, JsonRequestBehavior.AllowGet);
        }
        #endregion
    }
}
