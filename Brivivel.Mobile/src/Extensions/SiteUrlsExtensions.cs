/*
 * Extension methods on SiteUrls that supply the URLs of the mobile area's actions. Each method
 * passes an action name, a controller name and RouteRegistration.Area to CachedUrlHelper.Action,
 * so these URLs stay in the same area that RouteRegistration registers. Most methods point at the
 * Information controller, and the last group points at the Mobile controller.
 */
using Brivivel.Core;
using Brivivel.Mvc.Routes;

namespace Brivivel.Mobile.Extensions
{
    public static class SiteUrlsExtensions
    {
        #region 消息和任务
        #region 页面
        /// <summary>
        /// The action names are plain strings, so renaming an action means changing its string here
        /// as well.
        /// </summary>
        public static string InformationIndex(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("Index", "Information", RouteRegistration.Area);
        }
        #endregion

        #region 数据接口
        public static string _InfoCountData(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_InfoCountData", "Information", RouteRegistration.Area);
        }

        /// <summary>
        /// Controller names leave out the Controller suffix, as MVC routing expects, so Information
        /// resolves to InformationController.
        /// </summary>
        public static string _ActivityListData(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_ActivityListData", "Information", RouteRegistration.Area);
        }

        public static string _NewActivityListData(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_NewActivityListData", "Information", RouteRegistration.Area);
        }

        public static string _AttachmentData(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_AttachmentData", "Information", RouteRegistration.Area);
        }

        public static string _NoticeListData(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_NoticeListData", "Information", RouteRegistration.Area);
        }
        public static string _NoticeSetHandledAll(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_NoticeSetHandledAll", "Information", RouteRegistration.Area);
        }
        public static string _NoticeSetHandled(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_NoticeSetHandled", "Information", RouteRegistration.Area);
        }
        public static string _NoticeDeleteHandled(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_NoticeDeleteHandled", "Information", RouteRegistration.Area);
        }

        public static string _RequestListData(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_RequestListData", "Information", RouteRegistration.Area);
        }

        public static string _RequestDeleteHandled(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_RequestDeleteHandled", "Information", RouteRegistration.Area);
        }

        public static string _RequestAcceptAll(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_RequestAcceptAll", "Information", RouteRegistration.Area);
        }

        public static string _RequestChangeStatus(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_RequestChangeStatus", "Information", RouteRegistration.Area);
        }
        #endregion
        #endregion

        #region
        /// <summary>
        /// These three point at MobileController, not InformationController.
        /// </summary>
        public static string OrganizationListData(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("OrganizationListData", "Mobile", RouteRegistration.Area);
        }
        public static string ColleagueListData(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("ColleagueListData", "Mobile", RouteRegistration.Area);
        }
        /// <summary>
        /// The method name does not match the action: it returns the URL of the EmotionLibrary
        /// action, and no action named EmotionLibraryData is involved.
        /// </summary>
        public static string EmotionLibraryData(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("EmotionLibrary", "Mobile", RouteRegistration.Area);
        }
        #endregion
    }
}
