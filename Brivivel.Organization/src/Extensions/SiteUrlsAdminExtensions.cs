/*
 * Builds URLs for the OrganizationAdmin controller actions in this module's area, each through
 * CachedUrlHelper.Action with the area name from RouteRegistration. Most methods return a fixed
 * action URL or one with a single route value. The methods taking nullable ids decide which values
 * to include.
 */
using Brivivel.Core;
using Brivivel.Mvc.Routes;
using System.Web.Routing;

namespace Brivivel.Organization.Extensions
{
    public static class SiteUrlsAdminExtensions
    {
        public static string _OrganizationMembers(this SiteUrls siteUrls, long? organizationId)
        {
            // Without an id the URL carries no organizationId value at all, rather than an empty
            // one.
            if (organizationId.HasValue)
            {
                return CachedUrlHelper.Action("_OrganizationMembers", "OrganizationAdmin", RouteRegistration.Area, new RouteValueDictionary { { "organizationId", organizationId } });
            }
            else
            {
                return CachedUrlHelper.Action("_OrganizationMembers", "OrganizationAdmin", RouteRegistration.Area);
            }
        }

        public static string _EditUser(this SiteUrls siteUrls, long userId)
        {
            return CachedUrlHelper.Action("_EditUser", "OrganizationAdmin", RouteRegistration.Area, new RouteValueDictionary { { "userId", userId } });
        }

        public static string _CreateUser(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_CreateUser", "OrganizationAdmin", RouteRegistration.Area);
        }

        /// <summary>
        /// Targets the EditPosition action, which has no leading underscore; the default positionId
        /// of 0 is still added as a route value.
        /// </summary>
        public static string _EditPosition(this SiteUrls siteUrls, long positionId = 0)
        {
            return CachedUrlHelper.Action("EditPosition", "OrganizationAdmin", RouteRegistration.Area, new RouteValueDictionary { { "positionId", positionId } });
        }

        public static string _DeletePosition(this SiteUrls siteUrls, long positionId = 0)
        {
            return CachedUrlHelper.Action("_DeletePosition", "OrganizationAdmin", RouteRegistration.Area, new RouteValueDictionary { { "positionId", positionId } });
        }

        public static string _ResetPassword(this SiteUrls siteUrls, long? userId)
        {
            // Unlike _OrganizationMembers and _MoveUser, this method puts userId in the dictionary
            // whether or not it has a value.
            return CachedUrlHelper.Action("_ResetPassword", "OrganizationAdmin", RouteRegistration.Area, new RouteValueDictionary { { "userId", userId } });
        }

        /// <summary>
        /// Takes no identifier, so the URL names only the action.
        /// </summary>
        public static string _EditOrganization(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_EditOrganization", "OrganizationAdmin", RouteRegistration.Area);
        }

        public static string _DeleteOrganization(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_DeleteOrganization", "OrganizationAdmin", RouteRegistration.Area);
        }

        public static string _MoveUser(this SiteUrls siteUrls, long? userId, long? newOrganizationId)
        {
            // Each id is added only when present, so any combination of the two can be produced;
            // with both null the URL has no route values.
            RouteValueDictionary values = new RouteValueDictionary();
            if (userId.HasValue)
            {
                values.Add("userId", userId);
            }
            if (newOrganizationId.HasValue)
            {
                values.Add("newOrganizationId", newOrganizationId);
            }
            return CachedUrlHelper.Action("_MoveUser", "OrganizationAdmin", RouteRegistration.Area, values);
        }

        public static string _EditRole(this SiteUrls siteUrls, string roleName)
        {
            // The role is identified by name rather than a numeric id, so roleName goes into the
            // route values as given.
            return CachedUrlHelper.Action("_EditRole", "OrganizationAdmin", RouteRegistration.Area, new RouteValueDictionary { { "roleName", roleName } });
        }

        public static string _DeleteRole(this SiteUrls siteUrls, string roleName)
        {
            return CachedUrlHelper.Action("_DeleteRole", "OrganizationAdmin", RouteRegistration.Area, new RouteValueDictionary { { "roleName", roleName } });
        }
    }
}
