/*
 * Builds URLs for the microblog area's actions as extension methods on SiteUrls. Each method
 * passes an action name, the Microblog controller and usually RouteRegistration.Area to
 * CachedUrlHelper.Action. Most methods add a route value only when it is meaningful, such as a
 * positive id, a non-empty string or a page above 1, so defaults stay out of the generated URL.
 * The delete link also consults Authorizer and yields an empty string when that check fails. The
 * detail link appends a fragment for a comment.
 */
namespace Brivivel.Microblog.Extensions
{
    using System;
    using System.Web.Routing;
    using Brivivel.Core;
    using Brivivel.Microblog.Services;
    using Brivivel.Mvc.Routes;
    using Brivivel.Core.Security.Authorize;
    using Brivivel.Utilities;
    using Brivivel.Microblog;

    public static class SiteUrlsExtensions
    {
        /// <summary>
        /// 添加话题
        /// </summary>
        /// <param name="siteUrls"></param>
        /// <returns></returns>
        public static string _AddTopic(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_AddTopic", "Microblog", RouteRegistration.Area);
        }
        public static string MicroblogDetail(this SiteUrls siteUrls, long microblogId, long? commentId = null)
        {
            var values = new RouteValueDictionary() { { "microblogId", microblogId } };
            if (commentId.HasValue)
            {
                values.Add("commentId", commentId);
            }
            // With microblogId 5 and commentId 9, commentId goes into the route values and a "#9"
            // fragment is appended to the URL. Without a commentId, neither is added.
            return CachedUrlHelper.Action("Detail", "Microblog", RouteRegistration.Area, values) + (commentId.HasValue ? "#" + commentId.Value : "");
        }
        public static string MicroblogTopic(this SiteUrls siteUrls, long topicId)
        {
            // There is no range check here: any topicId, including 0, is placed in the route
            // values.
            return CachedUrlHelper.Action("Topic", "Microblog", RouteRegistration.Area, new RouteValueDictionary() { { "topicId", topicId } });
        }

        /// <summary>
        /// 分享，转发
        /// </summary>
        /// <param name="siteUrls"></param>
        /// <param name="tenantTypeId">租户类型Id</param>
        /// <param name="teamId">小组Id,共享所属</param>
        /// <param name="objectId">微博转发的对象Id</param>
        /// <param name="content">分享或共享的引用，如页面，小组</param>
        /// <returns></returns>
        /// <remarks>Brivivel.Share</remarks>
        public static string _CreateMicroblog(this SiteUrls siteUrls, string tenantTypeId = null, long? teamId = null, long? objectId = null, string content = null, bool isInModal = false, string sourceTenantTypeId = null, string callback = null)
        {
            // Each optional argument is added only when set. Null or empty strings and null or
            // non-positive ids are skipped, so a call with no arguments yields only isInModal.
            var values = new RouteValueDictionary();
            if (!String.IsNullOrEmpty(tenantTypeId))
            {
                values.Add("tenantTypeId", tenantTypeId);
            }
            if (teamId != null && teamId.Value > 0)
            {
                values.Add("teamId", teamId);
            }
            if (objectId != null && objectId.Value > 0)
            {
                values.Add("objectId", objectId);
            }
            if (!String.IsNullOrEmpty(content))
            {
                // The content text is URL-encoded with WebUtility.UrlEncode before it becomes a
                // route value.
                values.Add("content", WebUtility.UrlEncode(content));
            }
            if (!string.IsNullOrEmpty(sourceTenantTypeId))
            {
                values.Add("sourceTenantTypeId", sourceTenantTypeId);
            }
            if (!string.IsNullOrEmpty(callback))
            {
                values.Add("callback", callback);
            }
            // isInModal is added unconditionally, so a value of false also appears.
            values.Add("isInModal", isInModal);
            return CachedUrlHelper.Action("_Create", "Microblog", RouteRegistration.Area, values);
        }

        /// <summary>
        /// 删除微博
        /// </summary>
        /// <param name="siteUrls"></param>
        /// <param name="microblogId">如果为0，则不返回微博ID的路由参数</param>
        /// <returns></returns>
        public static string _DeleteMicroblog(this SiteUrls siteUrls, long microblogId)
        {
            var values = new RouteValueDictionary();
            // A zero or negative id skips both the authorization check and the route value, which
            // produces the bare action URL.
            if (microblogId > 0)
            {
                // When Authorizer's Microblog_Delete check returns false, no URL is built and the
                // caller receives an empty string instead.
                if (!Authorizer.Instance().Microblog_Delete(microblogId))
                {
                    return string.Empty;
                }
                values.Add("microblogId", microblogId);
            }
            return CachedUrlHelper.Action("_DeleteMicroblog", "Microblog", RouteRegistration.Area, values);
        }

        /// <summary>
        /// 微博所属的话题
        /// </summary>
        /// <param name="siteUrls"></param>
        /// <param name="topicId">如果为0，则不返回话题ID的路由参数</param>
        /// <param name="pageIndex">如果为1，则不返回PageIndex参数</param>
        /// <returns></returns>
        public static string _MicroblogsUnderTopic(this SiteUrls siteUrls, long topicId, int pageIndex = 1)
        {
            var values = new RouteValueDictionary();
            if (topicId > 0)
            {
                values.Add("topicId", topicId);
            }
            // Page 1, and any index below it, is left out, so the first page has a single URL. A
            // pageIndex of 3 adds pageIndex=3.
            if (pageIndex > 1)
            {
                values.Add("pageIndex", pageIndex);
            }
            return CachedUrlHelper.Action("_MicroblogsUnderTopic", "Microblog", RouteRegistration.Area, values);
        }

        /// <summary>
        /// 转发微博
        /// </summary>
        /// <param name="siteUrls"></param>
        /// <param name="microblogId"></param>
        /// <returns></returns>
        public static string _ForwardMicroblog(this SiteUrls siteUrls, long microblogId)
        {
            return CachedUrlHelper.Action("_Forward", "Microblog", RouteRegistration.Area, new RouteValueDictionary() { { "microblogId", microblogId } });
        }

        /// <summary>
        /// 转发微博
        /// </summary>
        /// <param name="siteUrls"></param>
        /// <param name="originalId"></param>
        /// <param name="forwardedId"></param>
        /// <returns></returns>
        public static string _ForwardMicroblog(this SiteUrls siteUrls, long originalId, long forwardedId)
        {
            // This overload passes both the original and the forwarded microblog ids to the same
            // _Forward action. The single-id overload sends only microblogId.
            var values = new RouteValueDictionary();
            values.Add("originalId", originalId);
            values.Add("forwardedId", forwardedId);
            return CachedUrlHelper.Action("_Forward", "Microblog", RouteRegistration.Area, values);
        }


        public static string _UserShareActivities(this SiteUrls siteUrls, long ownerId)
        {
            return CachedUrlHelper.Action("_UserShareActivitiesList", "Microblog", RouteRegistration.Area, new RouteValueDictionary() { { "ownerId", ownerId } });
        }

        public static string _UserActivities(this SiteUrls siteUrls, long ownerId)
        {
            var values = new RouteValueDictionary();
            // An ownerId of zero or below is omitted. This call passes no area argument, unlike
            // the other methods here.
            if (ownerId > 0)
            {
                values.Add("ownerId", ownerId);
            }
            return CachedUrlHelper.Action("_UserShareActivities", "Microblog", values);
        }

        public static string ShareOrNoticeInMobile(this SiteUrls siteUrls)
        {
            // This method takes no parameters, so the URL is fixed for the CreateInMobile action.
            return CachedUrlHelper.Action("CreateInMobile", "Microblog", RouteRegistration.Area);
        }
    }
}
