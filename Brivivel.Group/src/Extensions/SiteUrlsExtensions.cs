/*
 * Builds URL strings for the group area's pages and partial actions as extension methods on
 * SiteUrls. Each method packs its arguments into a RouteValueDictionary and hands them to
 * CachedUrlHelper.Action with the Group controller, so the route keys chosen here must match the
 * parameter names of those actions. Optional arguments are added only when they carry a value,
 * which keeps unused keys out of the generated URL. Most methods pass RouteRegistration.Area; the
 * knowledge base and announcement helpers call other Action overloads without it.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Users;
using Brivivel.Group.Models;
using Brivivel.Group.Services;
using Brivivel.Mvc.Routes;
using Brivivel.Utilities;
using System.Web.Routing;



namespace Brivivel.Group.Extensions
{
    /// <summary>
    /// Static so the methods can be called on a SiteUrls instance, as GroupService.HomeUrl does
    /// with SiteUrls.Instance().GroupHome(...).
    /// </summary>
    public static class SiteUrlsExtensions
    {
        /// <summary>
        /// 群组首页
        /// </summary>
        public static string GroupIndex(this SiteUrls siteUrls)
        {
            // Takes no route values, so the URL names only the area's Index action.
            return CachedUrlHelper.Action("Index", "Group", RouteRegistration.Area);
        }

        /// <summary>
        /// 群组的主页
        /// </summary>
        /// <param name="selectedKBId">默认是groupId，GET请求中此参数中为long,有可能是Guid</param>
        public static string GroupHome(this SiteUrls siteUrls, long groupId, string tab = "teamActivities", long? selectedKBId = null)
        {
            // Keys are added one at a time because tab and selectedKBId are included only when
            // they differ from their defaults.
            RouteValueDictionary routeValues = new RouteValueDictionary();
            routeValues.Add("id", groupId);

            // The default tab is left out, so GroupHome(7) gives only id=7 while GroupHome(7,
            // "files") also gives tab=files; passing the default yields the same URL as omitting
            // it.
            if (tab != "teamActivities")
            {
                routeValues.Add("tab", tab);
            }

            if (selectedKBId.HasValue)
            {
                // Added only when present; the parameter note says the GET value may be a Guid,
                // but this helper only ever writes a long.
                routeValues.Add("selectedKBId", selectedKBId);
            }

            return CachedUrlHelper.Action("Home", "Group", RouteRegistration.Area, routeValues);
        }

        /// <summary>
        /// 群组Logo
        /// </summary>
        public static string GroupLogo(this SiteUrls siteUrls, long? logo, bool enableClientCaching = true)
        {
            // App-relative image path passed to ImageUrl as its default image argument.
            string defaultImage = "~/Content/images/default-logo-group.png";

            // A null logo becomes 0 before the call, so ImageUrl never receives a null id.
            return siteUrls.ImageUrl(logo ?? 0, 250, 150, enableClientCaching, defaultImage);
        }


        /// <summary>
        /// Action:_EditGroup 根据GroupId编辑组信息
        /// </summary>
        /// <param name="siteUrls"></param>
        /// <param name="groupId">组Id</param>
        /// <returns></returns>
        public static string _EditGroup(this SiteUrls siteUrls, long groupId)
        {
            // The route key is groupId here, not id as in GroupHome.
            return CachedUrlHelper.Action("_EditGroup", "Group", RouteRegistration.Area, new RouteValueDictionary() { { "groupId", groupId } });
        }


        /// <summary>
        /// Action:_EditGroupLogo 根据GroupId编辑组Logo
        /// </summary>
        /// <param name="siteUrls"></param>
        /// <param name="groupId">组Id</param>
        /// <returns></returns>
        public static string _EditGroupLogo(this SiteUrls siteUrls, long groupId)
        {
            // Same shape as _EditGroup, aimed at the logo edit action.
            return CachedUrlHelper.Action("_EditGroupLogo", "Group", RouteRegistration.Area, new RouteValueDictionary() { { "groupId", groupId } });
        }

        /// <summary>
        ///  Action:_CreateGroup 根据组织Id创建组
        /// </summary>
        /// <returns></returns>
        public static string _CreateGroup(this SiteUrls siteUrls, long? organizationId)
        {
            // organizationId is added even when null, unlike the groupId checks in the helpers
            // below.
            return CachedUrlHelper.Action("_CreateGroup", "Group", RouteRegistration.Area, new RouteValueDictionary() { { "organizationId", organizationId } });
        }


        /// <summary>
        /// Action:_ApplyJoinGroup，申请加入组
        /// </summary>
        /// <param name="siteUrls"></param>
        /// <param name="groupId">组Id</param>
        /// <returns></returns>
        public static string _ApplyJoinGroup(this SiteUrls siteUrls, long? groupId)
        {
            RouteValueDictionary routeValues = new RouteValueDictionary();
            // With no groupId the URL carries no group key at all; a null is never written as a
            // route value.
            if (groupId.HasValue)
            {
                routeValues.Add("groupId", groupId.Value);
            }

            return CachedUrlHelper.Action("_ApplyJoinGroup", "Group", RouteRegistration.Area, routeValues);
        }



        /// <summary>
        /// Action:_JoinGroup，（未登录用户）登录以后加入组
        /// </summary>
        /// <param name="siteUrls"></param>
        /// <param name="groupId">组Id</param>
        /// <param name="joinReason">申请原因</param>
        /// <returns></returns>
        public static string _JoinGroup(this SiteUrls siteUrls, long? groupId, string joinReason = "")
        {
            RouteValueDictionary routeValues = new RouteValueDictionary();
            // joinReason is always added, even as the empty default, while groupId is added only
            // when present.
            routeValues.Add("joinReason", joinReason);

            if (groupId.HasValue)
            {
                routeValues.Add("groupId", groupId.Value);
            }

            return CachedUrlHelper.Action("_JoinGroup", "Group", RouteRegistration.Area, routeValues);
        }


        public static string _QuitGroup(this SiteUrls siteUrls, long? groupId)
        {
            // Two Action overloads are used: with a groupId the route values are passed, otherwise
            // the overload without route values is called.
            if (groupId.HasValue)
            {
                return CachedUrlHelper.Action("_QuitGroup", "Group", RouteRegistration.Area, new RouteValueDictionary() { { "groupId", groupId.Value } });
            }
            return CachedUrlHelper.Action("_QuitGroup", "Group", RouteRegistration.Area);
        }


        /// <summary>
        /// Action:_MemberList 根据组Id获取组成员列表
        /// </summary>
        public static string _GroupMemberList(this SiteUrls siteUrls, long groupId, int pageIndex = 1)
        {
            // pageIndex defaults to 1 and is always included; the action name is _MemberList, not
            // the helper's name.
            return CachedUrlHelper.Action("_MemberList", "Group", RouteRegistration.Area, new RouteValueDictionary() { { "groupId", groupId }, { "pageIndex", pageIndex } });
        }

        /// <summary>
        /// Action:_DeleteMember 根据组Id 、 成员ID 删除组成员
        /// </summary>
        /// <returns></returns>
        public static string _GroupDeleteMember(this SiteUrls siteUrls, long userId, long groupId)
        {
            // The parameters come as userId then groupId; the dictionary keys are named, so their
            // order does not matter.
            return CachedUrlHelper.Action("_DeleteMember", "Group", RouteRegistration.Area, new RouteValueDictionary() { { "groupId", groupId }, { "userId", userId } });
        }

        /// <summary>
        /// Action:_AddMembers 根据组Id拉人入伙
        /// </summary>
        /// <returns></returns>
        public static string _AddMembers(this SiteUrls siteUrls, long groupId)
        {
            // Only the groupId goes into this URL; the users to add are not part of it.
            return CachedUrlHelper.Action("_AddMembers", "Group", RouteRegistration.Area, new RouteValueDictionary() { { "groupId", groupId } });
        }
        /// <summary>
        ///  Action:_SetManagers 根据组Id设置管理员
        /// </summary>
        /// <returns></returns>
        public static string _GroupSetManager(this SiteUrls siteUrls, long groupId)
        {
            // Targets the _SetManagers action, whose name differs from the helper's.
            return CachedUrlHelper.Action("_SetManagers", "Group", RouteRegistration.Area, new RouteValueDictionary() { { "groupId", groupId } });
        }

        /// <summary>
        /// Action:_AddManager 根据组Id、userId添加管理员
        /// </summary>
        /// <returns></returns>
        public static string _GroupAddManager(this SiteUrls siteUrls, long userId, long groupId)
        {
            // Like _GroupDeleteMember, takes userId first and groupId second, and targets
            // _AddManager.
            return CachedUrlHelper.Action("_AddManager", "Group", RouteRegistration.Area, new RouteValueDictionary() { { "groupId", groupId }, { "userId", userId } });
        }

        /// <summary>
        /// Action:_UserGroupList 获取组列表
        ///参数 GroupUserRelation,判断是获取我加入的组("join"）  还是 组织内我创建的组（"create"）
        /// </summary>
        /// <returns></returns>
        public static string _UserGroupList(this SiteUrls siteUrls, GroupUserRelation? groupUserRelation)
        {
            RouteValueDictionary routeValues = new RouteValueDictionary();
            // The enum value is stored only when given; without it the URL has no
            // groupUserRelation key.
            if (groupUserRelation.HasValue)
            {
                routeValues.Add("groupUserRelation", groupUserRelation);
            }

            return CachedUrlHelper.Action("_UserGroupList", "Group", RouteRegistration.Area, routeValues);
        }

        /// <summary>
        /// Action:_FindGroupList 查找组列表
        /// </summary>
        /// <returns></returns>
        public static string _FindGroupList(this SiteUrls siteUrls)
        {
            // An empty dictionary is passed, so the URL carries no route values.
            RouteValueDictionary routeValues = new RouteValueDictionary();

            return CachedUrlHelper.Action("_FindGroupList", "Group", RouteRegistration.Area, routeValues);
        }


        public static string _SetGroupLeader(this SiteUrls siteUrls, long groupId)
        {
            // Targets the _SetLeader action.
            return CachedUrlHelper.Action("_SetLeader", "Group", RouteRegistration.Area, new RouteValueDictionary() { { "groupId", groupId } });
        }

        public static string _GroupKnowledgeBase(this SiteUrls siteUrls, long teamId, string tenantTypeId, long? selectedKBId = null)
        {
            // The key is teamId rather than groupId, and teamId and tenantTypeId are always
            // present.
            RouteValueDictionary routeValues = new RouteValueDictionary()
            {
                { "teamId", teamId },
                { "tenantTypeId", tenantTypeId }
            };

            if (selectedKBId.HasValue)
            {
                routeValues.Add("selectedKBId", selectedKBId.Value);
            }
            // Points at the KB controller and passes no area argument, unlike the Group controller
            // helpers above.
            return CachedUrlHelper.Action("_TeamKnowledgeBase", "KB", routeValues);
        }

        #region Announcement
        public static string _GroupAnnouncement(this SiteUrls siteUrls, long groupId)
        {
            // Uses named arguments and leaves out the area argument.
            return CachedUrlHelper.Action(actionName: "_Announcement", controllerName: "Group", routeValues: new RouteValueDictionary() { { "groupId", groupId } });

        }
        public static string _GroupAnnouncementList(this SiteUrls siteUrls)
        {
            // An empty string goes in the third position, where the other helpers pass
            // RouteRegistration.Area.
            return CachedUrlHelper.Action("_AnnouncementList", "Group", "");
        }


        public static string _GroupDeleteAnnouncement(this SiteUrls siteUrls, long announcementId)
        {
            // The route values go in the third position here, with no area argument.
            return CachedUrlHelper.Action("_DeleteAnnouncement", "Group", new RouteValueDictionary { { "announcementId", announcementId } });
        }
        #endregion
    }
}
