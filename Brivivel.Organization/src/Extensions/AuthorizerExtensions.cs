/*
 * Adds an authorization check on whether the current user may post a discussion to an
 * organization. It allows that organization's team members and administrators and refuses everyone
 * else.
 */
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Security.Authorize;
using Brivivel.Environment;

namespace Brivivel.Organization.Extensions
{
    /// <summary>
    /// 授权检测扩展
    /// </summary>
    public static class AuthorizerExtensions
    {
        /// <summary>
        /// 是否允许返回讨论给组织
        /// </summary>
        public static bool Microblog_Create(this Authorizer authorizer, Core.Components.Organizations.Organization organization)
        {
            var user = UserContext.CurrentUser;

            //组织成员允许返回讨论
            if (DIContainer.Resolve<UserService>().IsTeamMember(user.UserId, organization.Id))
            {
                return true;
            }

            //管理员允许返回讨论
            if (authorizer.IsAdministrator(user.UserId))
            {
                return true;
            }

            return false;
        }
    }
}
