/*
 * Adds one main-menu entry with a book icon that links to DocumentController.Index in this area,
 * which shows the user's own library.
 */
using Brivivel.Core.UI;
using Brivivel.UI.Navigations;
using System.Web.Routing;

namespace Brivivel.Document.Providers
{
    public class MainMenuNavigationProvider : INavigationProvider
    {
        public string MenuName
        {
            get { return MenuNames.Instance().MainMenu(); }
        }

        public void BuildMenu(NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            builder.Add("我的文库", 7, item => item.Action("Index", "Document", RouteRegistration.Area).Icon("icon-book"));
        }
    }
}
