/*
 * Adds a single department entry at position 4 to the main menu, with a tree icon, linking to the
 * Organization controller's Index action in this area.
 */
using Brivivel.Core.UI;
using Brivivel.UI.Navigations;
using System.Web.Routing;

namespace Brivivel.Organization.Providers
{
    public class MainMenuNavigationProvider : INavigationProvider
    {
        public string MenuName { get { return MenuNames.Instance().MainMenu(); } }

        public void BuildMenu(NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            builder.Add("部门", 4, item => item.Action("Index", "Organization", RouteRegistration.Area).Icon("icon-tree"));
        }
    }
}
