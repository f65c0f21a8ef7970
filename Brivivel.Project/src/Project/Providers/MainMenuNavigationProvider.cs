/*
 * Adds one entry, titled 项目, to the main menu. MenuName selects the main menu, and BuildMenu
 * registers the entry with the number 3 and points it at the Project controller's Index action in
 * this module's area, using the icon-pushpin icon.
 */
using System.Web.Routing;
using Brivivel.Core;
using Brivivel.Core.UI;
using Brivivel.UI.Navigations;

namespace Brivivel.Project.Providers
{
    /// <summary>
    /// 主菜单
    /// </summary>
    public class MainMenuNavigationProvider : INavigationProvider
    {
        /// <summary>
        /// 菜单名称
        /// </summary>
        public string MenuName
        {
            get { return MenuNames.Instance().MainMenu(); }
        }

        /// <summary>
        /// 相关菜单构造函数
        /// </summary>
        /// <param name="builder">菜单构造</param>
        /// <param name="routeValues">路由</param>
        public void BuildMenu(NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            builder.Add("项目", 3, item =>
            {
                item.Action("Index", "Project", RouteRegistration.Area).Icon("icon-pushpin");
            });
        }
    }
}
