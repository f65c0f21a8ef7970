/*
 * Adds a library entry to the quick-search menu. It runs the _QuickSearch action on the KB
 * controller in this area and passes the caller's route values through.
 */
using Brivivel.Core.UI;
using Brivivel.UI.Navigations;
using System.Web.Routing;

namespace Brivivel.KB.Providers
{
    public class QuickSearchNavigationProvider : INavigationProvider
    {
        public string MenuName
        {
            get { return MenuNames.Instance().QuickSearch(); }
        }

        public void BuildMenu(NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            builder.Add("文库", 2, item =>
            {
                //统一搜索
                item.Action("_QuickSearch", "KB", RouteRegistration.Area, routeValues, false);
            });
        }
    }
}
