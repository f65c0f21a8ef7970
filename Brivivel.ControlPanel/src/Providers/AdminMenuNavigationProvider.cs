/*
 * Supplies the control panel's admin menu. MenuName binds this provider to the menu named by
 * MenuNames.Instance().AdminMenu(), and BuildMenu fills the given NavigationBuilder with six
 * top-level entries, each with an icon class. Apart from the home entry, which links directly to
 * ControlPanel.Home, each entry holds child links. Every link names an action and controller in
 * RouteRegistration.Area, so renaming an action requires changing it here as well.
 */
using System;
using Brivivel.Utilities;
using Brivivel.UI.Navigations;
using Brivivel.Mvc.Routes;
using System.Web.Routing;
using Brivivel.Core.UI;
using Brivivel.ControlPanel;

namespace Brivivel.ControlPanel.Providers
{
    public class AdminMenuNavigationProvider : INavigationProvider
    {
        /// <summary>
        /// Looked up through MenuNames on every read rather than stored in a field.
        /// </summary>
        public string MenuName
        {
            get { return MenuNames.Instance().AdminMenu(); }
        }

        /// <summary>
        /// routeValues is never read, so the menu is the same for every call. Child numbers restart
        /// within each group, for example tags 1 and announcements 3 under the operations entry.
        /// The tools links point at the RebuildIndex, ClearCache and SystemTask actions, not the
        /// underscore-prefixed actions that SiteUrlsExtensions builds.
        /// </summary>
        public void BuildMenu(NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            builder.Add("首页", 1, item => item
                    .Action("Home", "ControlPanel", RouteRegistration.Area)
                    .Icon("icon-home"))
                .Add("知识", 2, item => item
                    .Icon("icon-drawer3")
                    .Add("知识模板", 1, menu => menu
                        .Action("KnowledgeTemplate", "KnowledgeAdmin", RouteRegistration.Area))
                    .Add("知识权限", 2, menu => menu
                        .Action("KnowledgePermission", "KnowledgeAdmin", RouteRegistration.Area)))
                .Add("社交", 3, item => item
                    .Icon("icon-coffee")
                    .Add("评论", 2, menu => menu
                        .Action("ManageComments", "Communication", RouteRegistration.Area)))
                .Add("运营", 4, item => item
                    .Icon("icon-bar-chart-o")
                    .Add("标签", 1, menu => menu
                        .Action("ManageTags", "Operation", RouteRegistration.Area))
                    .Add("站点公告", 3, menu => menu
                        .Action("ManageAnnouncements", "Operation", RouteRegistration.Area)))
                .Add("工具", 5, item => item
                    .Icon("icon-wrench")
                    .Add("重建索引", 1, menu => menu
                        .Action("RebuildIndex", "Tools", RouteRegistration.Area))
                    .Add("更新缓存", 2, menu => menu
                        .Action("ClearCache", "Tools", RouteRegistration.Area))
                    .Add("系统任务", 3, menu => menu
                        .Action("SystemTask", "Tools", RouteRegistration.Area)))
                .Add("设置", 7, item => item
                    .Icon("icon-cog")
                    .Add("站点设置", 1, menu => menu
                        .Action("SiteSettings", "Settings", RouteRegistration.Area))
                    .Add("邮件设置", 2, menu => menu
                        .Action("ManageOutboxes", "Settings", RouteRegistration.Area)));
        }
    }
}
