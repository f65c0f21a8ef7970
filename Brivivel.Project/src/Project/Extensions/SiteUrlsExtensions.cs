/*
 * Builds the URLs for the project module's controller actions as extension methods on SiteUrls, so
 * callers can write SiteUrls.Instance().ProjectHome(id) and the like. Most methods pass an action
 * name, the Project controller and usually RouteRegistration.Area to CachedUrlHelper.Action,
 * adding any ids as route values. ProjectLogo instead goes through ImageUrl. No state is kept
 * here, so the methods can be called in any order.
 */
using System.Web.Mvc;
using System.Web.Routing;

using Brivivel.Mvc.Routes;

namespace Brivivel.Project.Extensions
{
    /// <summary>
    /// 扩展<see cref="SiteUrls"/>添加当前模块使用到的Url
    /// </summary>
    public static class SiteUrlsExtensions
    {
        #region 项目主页
        /// <summary>
        /// 项目主页
        /// </summary>
        /// <param name="siteUrls"></param>
        /// <param name="id"></param>
        /// <param name="tab"></param>
        /// <returns></returns>
        public static string ProjectHome(this Core.SiteUrls siteUrls, long id, string tab = "teamActivities", long? selectedKBId = null)
        {
            // Only id is always present, and the optional values below are added only when they
            // differ from their defaults. A call that uses every default therefore yields route
            // values holding id alone.
            var routeValueDictionary = new RouteValueDictionary();
            routeValueDictionary.Add("id", id);

            // The default tab is left out of the route values. For example, ProjectHome(5) gives
            // only id=5, while ProjectHome(5, "files") also carries tab=files.
            if (tab != "teamActivities")
            {
                routeValueDictionary.Add("tab", tab);
            }

            // A null selectedKBId adds nothing; any value, zero included, is added under the key
            // selectedKBId.
            if (selectedKBId.HasValue)
            {
                routeValueDictionary.Add("selectedKBId", selectedKBId);
            }

            return CachedUrlHelper.Action("Home", "Project", RouteRegistration.Area, routeValueDictionary);
        }
        #endregion

        #region 项目Logo合成
        public static string ProjectLogo(this Brivivel.Core.SiteUrls siteUrls, long? logo, bool enableClientCaching = true)
        {
            // 默认的图片
            string backgroundImageUrl = "~/Content/images/default-logo-project.png";

            // A null logo is passed to ImageUrl as 0, the image is requested at 160 by 160, and
            // the default picture path above is passed as the last argument.
            return siteUrls.ImageUrl(logo ?? 0, 160, 160, enableClientCaching, backgroundImageUrl);
        }
        #endregion

        #region 创建项目
        public static string _CreateProject(this Brivivel.Core.SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_CreateProject", "Project", RouteRegistration.Area);
        }
        #endregion

        #region 编辑项目
        public static string _EditProject(this Brivivel.Core.SiteUrls siteUrls, long projectId)
        {
            // The project id goes into the route value named projectId, the same key used by the
            // logo, delete, progress and manager URLs.
            return CachedUrlHelper.Action("_EditProject", "Project", RouteRegistration.Area, new RouteValueDictionary { { "projectId", projectId } });
        }
        #endregion

        #region 更新项目Logo
        public static string _EditProjectLogo(this Brivivel.Core.SiteUrls siteUrls, long projectId)
        {
            return CachedUrlHelper.Action("_EditProjectLogo", "Project", RouteRegistration.Area, new RouteValueDictionary { { "projectId", projectId } });
        }
        #endregion

        #region 更新项目状态
        /// <summary>
        /// 更新项目状态
        /// </summary>
        public static string _UpdateProjectStatus(this Brivivel.Core.SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_UpdateProjectStatus", "Project", RouteRegistration.Area);
        }
        #endregion

        #region 删除项目
        public static string _DeleteProject(this Brivivel.Core.SiteUrls siteUrls, long projectId)
        {
            return CachedUrlHelper.Action("_DeleteProject", "Project", RouteRegistration.Area, new RouteValueDictionary { { "projectId", projectId } });
        }
        #endregion

        #region 类别中心中的项目列表
        public static string _OrganizationProjectList(this Brivivel.Core.SiteUrls siteUrls, long organizationId)
        {
            return CachedUrlHelper.Action("_OrganizationProjectList", "Project", RouteRegistration.Area, new RouteValueDictionary { { "organizationId", organizationId } });
        }

        public static string OrganizationProject(this Brivivel.Core.SiteUrls siteUrls, long id)
        {
            return CachedUrlHelper.Action("OrganizationProject", "Project", RouteRegistration.Area, new RouteValueDictionary { { "id", id } });
        }

        public static string MyProjectList(this Brivivel.Core.SiteUrls siteUrls)
        {
            var routeValueDictionary = new RouteValueDictionary();
            // An empty route value dictionary is passed, so this Index URL carries no ids.
            return CachedUrlHelper.Action("Index", "Project", RouteRegistration.Area, routeValueDictionary);
        }

        public static string MyFinishedProjectList(this Brivivel.Core.SiteUrls siteUrls)
        {
            var routeValueDictionary = new RouteValueDictionary();
            return CachedUrlHelper.Action("MyFinishedProjectList", "Project", RouteRegistration.Area, routeValueDictionary);
        }
        #endregion

        #region 更新项目进度百分比
        public static string _UpdateProgress(this Brivivel.Core.SiteUrls siteUrls, long projectId)
        {
            return CachedUrlHelper.Action("_UpdateProgress", "Project", RouteRegistration.Area, new RouteValueDictionary { { "projectId", projectId } });
        }
        #endregion

        #region 项目管理者相关
        public static string _ProjectSetManager(this Brivivel.Core.SiteUrls siteUrls, long projectId)
        {
            // The method name and the action name differ: this URL points at the _SetManagers
            // action.
            return CachedUrlHelper.Action("_SetManagers", "Project", RouteRegistration.Area, new RouteValueDictionary { { "projectId", projectId } });
        }
        #endregion

        #region 项目公告相关
        public static string _ProjectAnnouncement(this Brivivel.Core.SiteUrls siteUrls, long projectId)
        {
            // The three announcement URLs call CachedUrlHelper.Action with an action, a controller
            // and route values but no area argument, unlike the other methods in this class.
            return CachedUrlHelper.Action("_Announcement", "Project", new RouteValueDictionary { { "projectId", projectId } });
        }

        public static string _ProjectAnnouncementList(this Brivivel.Core.SiteUrls siteUrls, long projectId)
        {
            return CachedUrlHelper.Action("_AnnouncementList", "Project", new RouteValueDictionary { { "projectId", projectId } });
        }

        public static string _ProjectDeleteAnnouncement(this Brivivel.Core.SiteUrls siteUrls, long announcementId)
        {
            return CachedUrlHelper.Action("_DeleteAnnouncement", "Project", new RouteValueDictionary { { "announcementId", announcementId } });
        }
        #endregion

    }
}
