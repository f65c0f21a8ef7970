/*
 * Adds one information-flow menu entry pointing at the root-area Activity controller's _Activities
 * action, filtered by activityTenantTypeId set to the wiki tenant type and shown in the
 * Brivivel.Home area.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Wikies;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.UI;
using Brivivel.UI.Navigations;
using System.Web.Routing;

namespace Brivivel.Document.Providers
{
    public class InformationFlowNavigationProvider : INavigationProvider
    {

        public string MenuName
        {
            get { return MenuNames.Instance().InformationFlow(); }
        }

        public void BuildMenu(NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            // The incoming route values are copied before adding the key, so the caller's
            // dictionary is left unchanged.
            var newRouteValues = routeValues != null ? new RouteValueDictionary(routeValues) : new RouteValueDictionary();
            newRouteValues.Add("activityTenantTypeId", TenantTypeIds.Instance().Wiki());
            builder.Add("文章", 3, item => item.Action("_Activities", "Activity", string.Empty, newRouteValues).AddDisplayArea("Brivivel.Home"));
        }
    }
}
