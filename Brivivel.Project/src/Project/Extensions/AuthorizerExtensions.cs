/*
 * Adds project permission checks to Authorizer, each deciding for the current user: viewing,
 * posting microblogs, managing and deleting projects. Each check tries its grounds in turn,
 * returns true at the first match and false if none holds. The id-based checks load the project
 * through ProjectService first.
 */
namespace Brivivel.Project.Extensions
{
    using Brivivel.Core.Components.Permissions;
    using Brivivel.Core.Components.Users;
    using Brivivel.Core.Security.Authorize;
    using Brivivel.Environment;
    using Brivivel.Project.Models;
    using Brivivel.Project.Services;

    public static class AuthorizerExtensions
    {
        public static bool Project_View(this Authorizer authorizer, ProjectEntity project)
        {
            long userId = UserContext.CurrentUser.UserId;
            // Team_View is tried first; failing it, only the project's creator may view.
            if (authorizer.Team_View(project))
            {
                return true;
            }
            if (project.UserCreated == userId)
            {
                return true;
            }
            return false;
        }

        public static bool Microblog_Create(this Authorizer authorizer, ProjectEntity project)
        {
            User user = UserContext.CurrentUser;
            // Team members may post; otherwise only administrators, as judged by
            // Authorizer.IsAdministrator rather than PermissionService.
            if (DIContainer.Resolve<UserService>().IsTeamMember(user.UserId, project.Id))
            {
                return true;
            }
            //管理员
            if (authorizer.IsAdministrator(user.UserId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否有权限管理数据
        /// </summary>
        public static bool Project_Manage(this Authorizer authorizer, long projectId)
        {
            // The project is fetched by id, so the check uses the stored owner fields, not a
            // caller-supplied entity.
            ProjectEntity project = DIContainer.Resolve<ProjectService>().Get(projectId);
            long userId = UserContext.CurrentUser.UserId;
            if (project.UserInCharge == userId || project.UserCreated == userId)
            {
                return true;
            }
            // Team managers may manage, but Project_Delete does not grant them delete; it checks
            // only creator, person in charge and administrator.
            if (DIContainer.Resolve<UserService>().IsTeamManager(userId, project.Id))
            {
                return true;
            }
            if (DIContainer.Resolve<PermissionService>().IsAdministrator(userId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否有权限删除数据
        /// </summary>
        public static bool Project_Delete(this Authorizer authorizer, long projectId)
        {
            ProjectEntity project = DIContainer.Resolve<ProjectService>().Get(projectId);
            long userId = UserContext.CurrentUser.UserId;
            if (project.UserCreated == userId || project.UserInCharge == userId)
            { return true; }
            if (DIContainer.Resolve<PermissionService>().IsAdministrator(userId))
            {
                return true;
            }
            return false;
        }
    }
}
