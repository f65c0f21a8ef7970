/*
 * Extension methods on SiteUrls that build URLs to this area's Document controller actions through
 * CachedUrlHelper.Action. Optional ids are added to the route values only when set, so a helper
 * can give either a bare action URL or one with its ids bound. The route value keys match
 * DocumentController's parameter names, so renaming either side breaks model binding.
 */
using Brivivel.Core;
using Brivivel.Mvc.Routes;
using System.Web.Routing;

namespace Brivivel.Document.Extensions
{
    public static class SiteUrlsExtensions
    {
        /// <summary>
        /// With kbId 0 or less, no kbId is added, so the URL targets the user's own knowledge base.
        /// A positive id such as 15 can match the area's Document/{kbId} route.
        /// </summary>
        public static string MyDocuments(this SiteUrls siteUrls, long kbId = 0)
        {
            var values = new RouteValueDictionary();
            if (kbId > 0)
            {
                values.Add("kbId", kbId);
            }
            return CachedUrlHelper.Action("Index", "Document", Document.RouteRegistration.Area, values);
        }

        public static string _MyDocuments(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_List", "Document", Document.RouteRegistration.Area);
        }

        public static string _RenameDocument(this SiteUrls siteUrls, long attachmentId)
        {
            return CachedUrlHelper.Action("_Rename", "Document", Document.RouteRegistration.Area, new RouteValueDictionary() { { "attachmentId", attachmentId } });
        }

        /// <summary>
        /// Targets the _Delete action. An attachmentId of 0 or less is left out of the route
        /// values.
        /// </summary>
        public static string _DeleteDocument(this SiteUrls siteUrls, long attachmentId = 0)
        {
            var values = new RouteValueDictionary();
            if (attachmentId > 0)
            {
                values.Add("attachmentId", attachmentId);
            }
            return CachedUrlHelper.Action("_Delete", "Document", Document.RouteRegistration.Area, values);
        }

        /// <summary>
        /// parentKBId is always included, even when it is 0.
        /// </summary>
        public static string _CreateDirectory(this SiteUrls siteUrls, long parentKBId = 0)
        {
            return CachedUrlHelper.Action("_CreateDirectory", "Document", Document.RouteRegistration.Area, new RouteValueDictionary() { { "parentKBId", parentKBId } });
        }

        public static string _RenameDirectory(this SiteUrls siteUrls, long kbId)
        {
            return CachedUrlHelper.Action("_RenameDirectory", "Document", Document.RouteRegistration.Area, new RouteValueDictionary() { { "kbId", kbId } });
        }

        public static string _DeleteDirectory(this SiteUrls siteUrls, long kbId)
        {
            return CachedUrlHelper.Action("_DeleteDirectory", "Document", Document.RouteRegistration.Area, new RouteValueDictionary() { { "kbId", kbId } });
        }

        /// <summary>
        /// A null id leaves that parameter out of the URL. A supplied id is included whatever its
        /// value, including 0.
        /// </summary>
        public static string _MoveDocument(this SiteUrls siteUrls, long? knowledgeId, long? targetKBId)
        {
            var values = new RouteValueDictionary();
            if (knowledgeId.HasValue)
            {
                values.Add("knowledgeId", knowledgeId);
            }
            if (targetKBId.HasValue)
            {
                values.Add("targetKBId", targetKBId);
            }
            return CachedUrlHelper.Action("_MoveDocument", "Document", Document.RouteRegistration.Area, values);
        }

        public static string _MoveDirectory(this SiteUrls siteUrls, long? kbId, long? targetKBId)
        {
            var values = new RouteValueDictionary();
            if (kbId.HasValue)
            {
                values.Add("kbId", kbId);
            }
            if (targetKBId.HasValue)
            {
                values.Add("targetKBId", targetKBId);
            }
            return CachedUrlHelper.Action("_MoveDirectory", "Document", Document.RouteRegistration.Area, values);
        }
        
    }
}
