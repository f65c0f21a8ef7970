/*
 * Adds extension methods on SiteUrls that build URLs for the AddressBook controller's actions in
 * this area through CachedUrlHelper.Action, so views and menus can link to them by method call.
 */
using System;
using System.Web.Routing;
using Brivivel.Core;
using Brivivel.Core.Components.Users.Search;
using Brivivel.Mvc.Routes;

namespace Brivivel.AddressBook.Extensions
{
    public static class SiteUrlsExtensions
    {
        public static string AddressBook(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("Index", "AddressBook", RouteRegistration.Area);
        }

        public static string SearchUsersInAddress(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("SearchUsers", "AddressBook", RouteRegistration.Area);
        }

        public static string AllUsers(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("AllUsers", "AddressBook", RouteRegistration.Area);
        }

        /// <summary>
        /// groupId becomes a route value only when given; a null leaves it out of the URL.
        /// </summary>
        public static string MyFollowed(this SiteUrls siteUrls, long? groupId = null)
        {
            var url = new RouteValueDictionary();
            if (groupId != null)
            {
                url.Add("groupId", groupId.Value);
            }
            return CachedUrlHelper.Action("MyFollowed", "AddressBook", RouteRegistration.Area, url);
        }

        public static string MyFollower(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("MyFollower", "AddressBook", RouteRegistration.Area);
        }

        /// <summary>
        /// searchRange is added only when set, so _Recommended's nullable searchRange parameter
        /// stays null when the URL omits it.
        /// </summary>
        public static string Recommended(this SiteUrls siteUrls, UserSearchRange? searchRange = null)
        {
            var url = new RouteValueDictionary();
            if (searchRange != null)
            {
                url.Add("searchRange", searchRange.Value);
            }
            return CachedUrlHelper.Action("_Recommended", "AddressBook", RouteRegistration.Area, url);
        }

        #region 关注分组

        /// <summary>
        /// The default groupId of 0 makes _EditGroup start from an empty Category, which is the
        /// create form, while a positive id edits that group.
        /// </summary>
        public static string _EditFollowGroup(this SiteUrls siteUrls, long groupId = 0)
        {
            return CachedUrlHelper.Action("_EditGroup", "AddressBook", RouteRegistration.Area, new RouteValueDictionary { { "groupId", groupId } });
        }

        public static string _DeleteFollowGroup(this SiteUrls siteUrls, long groupId)
        {
            return CachedUrlHelper.Action("_DeleteGroup", "AddressBook", RouteRegistration.Area, new RouteValueDictionary { { "groupId", groupId } });
        }

        #endregion
    }
}
