/*
 * Registers the admin menu entry for microblog management: a top-level "社交" group at order 3 with
 * the coffee icon, holding a "分享" item at order 1 that routes to MicroblogAdmin.ManageMicroblogs
 * in this area.
 */
using Brivivel.Core.UI;
using Brivivel.UI.Navigations;
using System.Web.Routing;

namespace Brivivel.Microblog.Providers
{
    public class AdminMenuNavigationProvider : INavigationProvider
    {
        public string MenuName
        {
            get { return MenuNames.Instance().AdminMenu(); }
        }

        public void BuildMenu(NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            builder.Add("社交", 3, item =>
                item.Icon("icon-coffee").Add("分享", 1, menu =>
                    menu.Action("ManageMicroblogs", "MicroblogAdmin", RouteRegistration.Area)));
        }
    }
}
