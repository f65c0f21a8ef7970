/*
 * Adds two quick-publish entries that both open Microblog._Create in this area. "写分享" is at order
 * 1, marked selected, with the caller's route values. "发通知" is at order 4 with a copy of them that
 * adds isNotice=true.
 */
using Brivivel.Core.UI;
using Brivivel.UI.Navigations;
using System.Web.Routing;

namespace Brivivel.Microblog.Providers
{
    public class QuickPublishNavigationProvider : INavigationProvider
    {
        public string MenuName
        {
            get { return MenuNames.Instance().QuickPublish(); }
        }

        public void BuildMenu(NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            builder.Add("写分享", 1, item => item.Action("_Create", "Microblog", RouteRegistration.Area, routeValues).Selected());
            // Copying keeps isNotice out of the dictionary the first entry uses.
            RouteValueDictionary newRouteValues = new RouteValueDictionary(routeValues ?? new RouteValueDictionary());
            newRouteValues.Add("isNotice", true);
            builder.Add("发通知", 4, item => item.Action("_Create", "Microblog", RouteRegistration.Area, newRouteValues).AddDisplayArea("Brivivel.Home"));
        }
    }
}
