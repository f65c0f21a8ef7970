/*
 * Adds group permission checks to Authorizer. Viewing is delegated to the team check. Managing and
 * posting resolve services from DIContainer and test the current user from UserContext against a
 * few roles in turn, returning true at the first role that matches and false if none does.
 */
using Brivivel.Core.Components.Permissions;
using Brivivel.Core.Components.Teams;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Security.Authorize;
using Brivivel.Environment;
using Brivivel.Group.Models;
using Brivivel.Group.Services;

namespace Brivivel.Group.Extensions
{
    public static class AuthorizerExtensions
    {
        /// <summary>
        /// 是否允许该用户查看小组的内容
        /// </summary>
        /// <param name="authorizer">授权器</param>
        /// <param name="group">小组对象</param>
        public static bool Group_View(this Authorizer authorizer, GroupEntity group)
        {
            // The group is cast to Team so the team view rule applies to groups unchanged.
            return authorizer.Team_View((Team)group);
        }

        /// <summary>
        /// 是否允许该用户管理小组
        /// </summary>
        /// <param name="authorizer">授权器</param>
        /// <param name="groupId">小组的Id</param>
        public static bool Group_Manage(this Authorizer authorizer, long groupId)
        {
            // Get must find the group, since a null result would make the UserInCharge read below
            // throw; UserContext.CurrentUser must likewise be non-null.
            GroupEntity group = DIContainer.Resolve<GroupService>().Get(groupId);
            long userId = UserContext.CurrentUser.UserId;

            //小组负责人可访问
            if (group.UserInCharge == userId)
            {
                return true;
            }

            //小组管理员可访问
            if (DIContainer.Resolve<UserService>().IsTeamManager(userId, group.Id))
            {
                return true;
            }

            //空间管理员可访问
            if (DIContainer.Resolve<PermissionService>().IsAdministrator(userId))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 是否允许该用户管理资深小组
        /// </summary>
        /// <param name="authorizer">授权器</param>
        /// <param name="groupId">小组的Id</param>
        public static bool Group_SeniorManage(this Authorizer authorizer, long groupId)
        {
            // This works like Group_Manage without the team-manager check. For example, a team
            // manager who is neither in charge nor an administrator gets true from Group_Manage
            // but false here.
            GroupEntity group = DIContainer.Resolve<GroupService>().Get(groupId);
            long userId = UserContext.CurrentUser.UserId;

            //小组负责人可访问
            if (group.UserInCharge == userId)
            {
                return true;
            }

            //空间管理员可访问
            if (DIContainer.Resolve<PermissionService>().IsAdministrator(userId))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 是否允许该用户发布小组动态消息
        /// </summary>
        /// <param name="authorizer">授权器</param>
        /// <param name="group">小组</param>
        public static bool Microblog_Create(this Authorizer authorizer, GroupEntity group)
        {
            User currentUser = UserContext.CurrentUser;

            //小组成员可发动态
            if (DIContainer.Resolve<UserService>().IsTeamMember(currentUser.UserId, group.Id))
            {
                return true;
            }

            //空间管理员可访问
            if (authorizer.IsAdministrator(currentUser.UserId))
            {
                return true;
            }

            return false;
        }
    }
}
