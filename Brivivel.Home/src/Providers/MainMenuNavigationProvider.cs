/*
 * Adds a single home item at order 0 to the main menu, linking to HomeController.Index with a home
 * icon.
 */
using System.Web.Routing;
using Brivivel.Core.UI;
using Brivivel.UI.Navigations;

namespace Brivivel.Home.Providers
{
    public class MainMenuNavigationProvider : INavigationProvider
    {
        public string MenuName => MenuNames.Instance().MainMenu();
        public void BuildMenu(NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            builder.Add("首页", 0, item => item.Action("Index", "Home",RouteRegistration.Area).Icon("icon-home"));
        }
    }
}
