/*
 * Builds URLs for the knowledge-base area as extension methods on SiteUrls. Each method fills a
 * RouteValueDictionary and passes an action name, a controller name and RouteRegistration.Area to
 * CachedUrlHelper.Action. Optional ids are left out of the route values when they are null or not
 * above zero, so one method can produce both an id-less URL and an item URL. Most methods target
 * the KB controller, while the selector targets Knowledge and the mobile data URLs target Mobile.
 * One _TeamKnowledgeBase overload resolves services from DIContainer to choose between the company
 * KnowledgeBase URL and a URL computed by KnowledgeService.
 */
using System;
using Brivivel.Mvc.Routes;
using Brivivel.Mvc;
using Brivivel.Core;

namespace Brivivel.KB.Extensions
{
    public static class SiteUrlsExtensions
    {
        /// <summary>
        /// With no kbId the route carries no kbId value, so KnowledgeBase() and KnowledgeBase(id)
        /// give two distinct URLs; the entity overload of _TeamKnowledgeBase uses both forms.
        /// </summary>
        public static string KnowledgeBase(this SiteUrls siteUrls, long? kbId = null) {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            if (kbId.HasValue) routeValues.Add("kbId", kbId);
            return CachedUrlHelper.Action("KnowledgeBase", "KB", RouteRegistration.Area, routeValues);  
        }
        public static string _KnowledgeList(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_KnowledgeList", "KB", RouteRegistration.Area);
        }
        /// <summary>
        /// Zero serves as "absent": any id not above zero is dropped. So _EditKB() targets the
        /// action with no ids, and _EditKB(0, 5) carries only parentId=5.
        /// </summary>
        public static string _EditKB(this SiteUrls siteUrls, long kbId = 0, long parentId = 0)
        {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            if (kbId > 0) routeValues.Add("kbId", kbId);
            if (parentId > 0) routeValues.Add("parentId", parentId);
            return CachedUrlHelper.Action("_EditKB", "KB", RouteRegistration.Area, routeValues);
        }
        /// <summary>
        /// Called with the default 0 or a negative id, the URL has no kbId at all.
        /// </summary>
        public static string _DeleteKB(this SiteUrls siteUrls, long kbId = 0)
        {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            if (kbId > 0) routeValues.Add("kbId", kbId);
            return CachedUrlHelper.Action("_DeleteKB", "KB", RouteRegistration.Area, routeValues);
        }
        /// <summary>
        /// Each id is left out independently when null, so the URL may carry one, both or neither.
        /// </summary>
        public static string _MoveKnowledge(this SiteUrls siteUrls, long? knowledgeId, long? targetKBId)
        {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            if (knowledgeId.HasValue) routeValues.Add("knowledgeId", knowledgeId);
            if (targetKBId.HasValue) routeValues.Add("targetKBId", targetKBId);
            return CachedUrlHelper.Action("_MoveKnowledge", "KB", RouteRegistration.Area, routeValues);
        }
        public static string _MoveKB(this SiteUrls siteUrls, long? kbId, long? targetKBId) {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            if (kbId.HasValue) routeValues.Add("kbId", kbId);
            if (targetKBId.HasValue) routeValues.Add("targetKBId", targetKBId);
            return CachedUrlHelper.Action("_MoveKB", "KB", RouteRegistration.Area, routeValues);
        }

        /// <summary>
        /// actionType is added whatever its value, unlike kbId, which is omitted when null; passing
        /// another string replaces the default "follow".
        /// </summary>
        public static string _FollowKB(this SiteUrls siteUrls, long? kbId,string actionType= "follow") {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            if (kbId.HasValue) routeValues.Add("kbId", kbId);
            routeValues.Add("actionType", actionType);
            return CachedUrlHelper.Action("_FollowKB", "KB", RouteRegistration.Area, routeValues);
        }

        /// <summary>
        /// tagId is added even when it is zero, unlike the optional ids in the other methods.
        /// </summary>
        public static string _FollowTag(this SiteUrls siteUrls, long tagId, string actionType = "follow")
        {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            routeValues.Add("tagId", tagId);
            routeValues.Add("actionType", actionType);
            return CachedUrlHelper.Action("_FollowTag", "KB", RouteRegistration.Area, routeValues);
        }

        public static string _KBZTree(this SiteUrls siteUrls) {
            return CachedUrlHelper.Action("_KBZTree", "KB", RouteRegistration.Area);
        }
        public static string _KBZTreeForTeam(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_KBZTreeForTeam", "KB", RouteRegistration.Area);
        }
        
        /// <summary>
        /// rootKBId is always in the URL; selectedKBId is present only when it has a value.
        /// </summary>
        public static string _ZTreeRootKBs(this SiteUrls siteUrls, long rootKBId,long? selectedKBId=null)
        {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            routeValues.Add("rootKBId",rootKBId);
            if (selectedKBId.HasValue) routeValues.Add("selectedKBId", selectedKBId);
            return CachedUrlHelper.Action("_ZTreeRootKBs", "KB", RouteRegistration.Area, routeValues);
        }
        public static string _ZTreeChildKBs(this SiteUrls siteUrls )
        {
            return CachedUrlHelper.Action("_ZTreeChildKBs", "KB", RouteRegistration.Area);
        }
        public static string _ValidateKBPermission(this SiteUrls siteUrls,long? kbId=null) {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            if (kbId.HasValue) routeValues.Add("kbId", kbId);
            return CachedUrlHelper.Action("_ValidateKBPermission", "KB", RouteRegistration.Area, routeValues);
        }

        /// <summary>
        /// A null or empty keyword is omitted, and the action used is Search rather than the
        /// method's own name.
        /// </summary>
        public static string KnowledgeSearch(this SiteUrls siteUrls,string keyword=null)
        {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            if (!string.IsNullOrEmpty(keyword)) routeValues.Add("keyword", keyword);
            return CachedUrlHelper.Action("Search", "KB", RouteRegistration.Area, routeValues); 
        }

        public static string _EditKBPermission(this SiteUrls siteUrls,long kbId=0)
        {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            if (kbId>0) routeValues.Add("kbId", kbId);
            return CachedUrlHelper.Action("_EditKBPermission", "KB", RouteRegistration.Area, routeValues);
        }

        public static string _EditKnowledgePermission(this SiteUrls siteUrls, long knowledgeId)
        {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            routeValues.Add("knowledgeId", knowledgeId);
            return CachedUrlHelper.Action("_EditKnowledgePermission", "KB", RouteRegistration.Area, routeValues);
        }

        /// <summary>
        /// Maps to the Subject action, with tagId always present.
        /// </summary>
        public static string KnowledgeSubject(this SiteUrls siteUrls, long tagId)
        {
            var routeValues = new System.Web.Routing.RouteValueDictionary() { { "tagId", tagId } };
            return CachedUrlHelper.Action("Subject", "KB", RouteRegistration.Area, routeValues);
        }

        /// <summary>
        /// teamId and tenantTypeId are always present; selectedKBId is unwrapped with .Value and
        /// added only when it is not null.
        /// </summary>
        public static string _TeamKnowledgeBase(this SiteUrls siteUrls, long teamId,string tenantTypeId,long? selectedKBId=null) {
            var routeValues = new System.Web.Routing.RouteValueDictionary() { { "teamId", teamId },{"tenantTypeId",tenantTypeId} };
            if (selectedKBId!=null) routeValues.Add("selectedKBId", selectedKBId.Value);
            return CachedUrlHelper.Action("_TeamKnowledgeBase", "KB", RouteRegistration.Area,routeValues);
        }


        /// <summary>
        /// Picks a URL for a knowledge-base entity; kb must not be null, because its members are
        /// read immediately.
        /// </summary>
        public static string _TeamKnowledgeBase(this SiteUrls siteUrls, Core.Components.KnowledgeManagement.Models.KnowledgeBase kb)
        {
            // Only knowledge bases of the organization tenant type can get the company
            // KnowledgeBase URL; all other tenant types go straight to GetKbUrl.
            if (kb.TenantTypeId == Core.Components.Organizations.TenantTypeIdsExtensions.Organization(Core.TenantTypes.TenantTypeIds.Instance()))
            {
                // When the owner equals the company id from OrganizationService, a root (ParentId
                // 0) yields KnowledgeBase() with no id, and any other parent yields
                // KnowledgeBase(kb.Id). For example, ParentId 0 gives no kbId, while ParentId 12
                // gives kbId=kb.Id.
                if ((kb.OwnerId == Brivivel.Environment.DIContainer.Resolve<Core.Components.Organizations.OrganizationService>().GetCompanyId()) && (kb.ParentId == 0))
                    return siteUrls.KnowledgeBase();
                else if (kb.OwnerId == Brivivel.Environment.DIContainer.Resolve<Core.Components.Organizations.OrganizationService>().GetCompanyId())
                    return siteUrls.KnowledgeBase(kb.Id);
            }
            // Reached for other tenant types and for organization knowledge bases whose owner is
            // not the company id; KnowledgeService builds the URL from tenant type, owner and id.
            return Brivivel.Environment.DIContainer.Resolve<Core.Components.KnowledgeManagement.KnowledgeService>().GetKbUrl(kb.TenantTypeId, kb.OwnerId, kb.Id);
        }

        public static string _TeamKnowledgeList(this SiteUrls siteUrls) {
            return CachedUrlHelper.Action("_TeamKnowledgeList", "KB", RouteRegistration.Area);
        }

        #region 选择器
        /// <summary>
        /// Targets the Knowledge controller rather than KB, with id and permissionItemKey always in
        /// the route values.
        /// </summary>
        public static string _KBSelector(this SiteUrls siteUrls, long id, string permissionItemKey)
        {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            routeValues.Add("id", id);
            routeValues.Add("permissionItemKey", permissionItemKey);
            return CachedUrlHelper.Action("_KBSelector", "Knowledge", RouteRegistration.Area, routeValues);
        }

        /// <summary>
        /// Uses the same route values as _KBSelector, but on the KB controller.
        /// </summary>
        public static string _KBList(this SiteUrls siteUrls, long id, string permissionItemKey)
        {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            routeValues.Add("id", id);
            routeValues.Add("permissionItemKey", permissionItemKey);
            return CachedUrlHelper.Action("_KBList", "KB", RouteRegistration.Area, routeValues);
        }

        #endregion

        #region Mobile
        /// <summary>
        /// The mobile data URLs go to the Mobile controller; only the wiki and doc variants carry
        /// an id.
        /// </summary>
        public static string MobileWikiDetailData(this SiteUrls siteUrls, long wikiId)
        {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            routeValues.Add("wikiId", wikiId);
            return CachedUrlHelper.Action("WikiDetailData", "Mobile", RouteRegistration.Area, routeValues);
        }
        public static string MobileDocDetailData(this SiteUrls siteUrls, long docId)
        {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            routeValues.Add("docId", docId);
            return CachedUrlHelper.Action("DocDetailData", "Mobile", RouteRegistration.Area,routeValues);
        }
        public static string MobileKBDetailData(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("KBDetailData", "Mobile", RouteRegistration.Area);
        }
        public static string MobileKnowledgeListData(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("KnowledgeListData", "Mobile", RouteRegistration.Area);
        }
        public static string MobileFavoriteListData(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("FavoriteListData", "Mobile", RouteRegistration.Area);
        }
        #endregion
    }
}
