/*
 * Adds a "通知" entry at order 1 to the information-flow menu. It routes to Activity._Activities in
 * no area, passing the microblog tenant type and the notice activity item key, and is tagged with
 * the Brivivel.Home display area.
 */
using Brivivel.Core.Components.Activities;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.UI;
using Brivivel.Microblog.Extensions;
using Brivivel.UI.Navigations;
using System.Web.Routing;

namespace Brivivel.Microblog.Providers
{
    public class InformationFlowNavigationProvider : INavigationProvider
    {
        public string MenuName
        {
            get { return MenuNames.Instance().InformationFlow(); }
        }

        public void BuildMenu(NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            // The caller's route values are copied, so the added keys never reach the caller's
            // dictionary. Add throws if the caller already supplied either key.
            RouteValueDictionary newRouteValues = new RouteValueDictionary(routeValues ?? new RouteValueDictionary());
            newRouteValues.Add("activityTenantTypeId", TenantTypeIds.Instance().Microblog());
            newRouteValues.Add("activityItemKey", ActivityItemKeys.Instance().CreateNotice());

            builder.Add("通知", 1, item => item.Action("_Activities", "Activity", string.Empty, newRouteValues).AddDisplayArea("Brivivel.Home"));
        }
    }
}
