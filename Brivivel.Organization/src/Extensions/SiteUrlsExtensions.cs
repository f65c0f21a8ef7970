/*
 * Builds URLs for the front-end Organization controller's actions. These cover tree data,
 * organization editing, member lists, knowledge bases, managers and announcements. Most go through
 * CachedUrlHelper.Action with the area from RouteRegistration; the announcement methods call
 * overloads without that argument.
 */
using Brivivel.Core;
using Brivivel.Mvc.Routes;
using System.Web.Routing;

namespace Brivivel.Organization.Extensions
{
    public static class SiteUrlsExtensions
    {
        public static string _Organizations(this SiteUrls siteUrls, long selectedId = 0)
        {
            // Points at the _OrgsTreeData action and passes selectedId even when it is left at its
            // default of 0.
            return CachedUrlHelper.Action("_OrgsTreeData", "Organization", RouteRegistration.Area, new RouteValueDictionary { { "selectedId", selectedId } });
        }

        public static string _CompanyTreeData(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_CompanyTreeData", "Organization", RouteRegistration.Area);
        }

        public static string _EditOrganizationFront(this SiteUrls siteUrls, long organizationId)
        {
            // Uses the same _EditOrganization action name as the admin extension, but targets the
            // Organization controller and takes the organization id.
            return CachedUrlHelper.Action("_EditOrganization", "Organization", RouteRegistration.Area, new RouteValueDictionary { { "organizationId", organizationId } });
        }

        public static string _EditOrganizationLogo(this SiteUrls siteUrls, long organizationId)
        {
            return CachedUrlHelper.Action("_EditOrganizationLogo", "Organization", RouteRegistration.Area, new RouteValueDictionary { { "organizationId", organizationId } });
        }

        public static string OrganizationMemberList(this SiteUrls siteUrls, long organizationId, int pageIndex = 1)
        {
            // pageIndex defaults to 1, so the first page is requested when no page is given.
            return CachedUrlHelper.Action("OrganizationMemberList", "Organization", RouteRegistration.Area, new RouteValueDictionary { { "organizationId", organizationId }, { "pageIndex", pageIndex } });
        }

        public static string _OrganizationKnowledgeBase(this SiteUrls siteUrls, long organizationId)
        {
            // These knowledge base and manager methods add organization wording to shorter action
            // names: _KnowledgeBase, _RootKBs and _SetManagers.
            return CachedUrlHelper.Action("_KnowledgeBase", "Organization", RouteRegistration.Area, new RouteValueDictionary { { "organizationId", organizationId } });
        }

        public static string _OrganizationRootKBs(this SiteUrls siteUrls, long organizationId)
        {
            return CachedUrlHelper.Action("_RootKBs", "Organization", RouteRegistration.Area, new RouteValueDictionary { { "organizationId", organizationId } });
        }

        public static string _OrganizationChildKBs(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_ChildKBs", "Organization", RouteRegistration.Area);
        }

        public static string _OrganizationKnowledgeList(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_KnowledgeList", "Organization", RouteRegistration.Area);
        }

        public static string _OrganizationSetManager(this SiteUrls siteUrls, long organizationId)
        {
            return CachedUrlHelper.Action("_SetManagers", "Organization", RouteRegistration.Area, new RouteValueDictionary { { "organizationId", organizationId } });
        }

        public static string _OrganizationAnnouncement(this SiteUrls siteUrls, long organizationId)
        {
            // Uses the overload taking action, controller and route values, so no area name from
            // RouteRegistration is passed.
            return CachedUrlHelper.Action("_Announcement", "Organization", new RouteValueDictionary { { "organizationId", organizationId } });
        }

        public static string _OrganizationAnnouncementList(this SiteUrls siteUrls)
        {
            // Passes an empty string in the third argument position instead of
            // RouteRegistration.Area.
            return CachedUrlHelper.Action("_AnnouncementList", "Organization", "");
        }

        public static string _OrganizationDeleteAnnouncement(this SiteUrls siteUrls, long announcementId)
        {
            return CachedUrlHelper.Action("_DeleteAnnouncement", "Organization", new RouteValueDictionary { { "announcementId", announcementId } });
        }

    }
}
