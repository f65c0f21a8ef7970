/*
 * Adds a "投票" (vote) entry at position 2 of the information-flow menu. The entry links to the
 * Activity controller's _Activities action, filtered to vote activities.
 */
using Brivivel.Core.UI;
using Brivivel.UI.Navigations;
using Brivivel.Vote.Extensions;
using System.Web.Routing;
using Brivivel.Core.TenantTypes;

namespace Brivivel.Vote.Providers
{
    public class InformationFlowNavigationProvider : INavigationProvider
    {
        public string MenuName
        {
            get { return MenuNames.Instance().InformationFlow(); }
        }

        public void BuildMenu(NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            // Copies the incoming values so the caller's dictionary is not changed. Add throws if
            // activityTenantTypeId is already present.
            var newRouteValues = routeValues == null ? new RouteValueDictionary() : new RouteValueDictionary(routeValues);
            newRouteValues.Add("activityTenantTypeId", TenantTypeIds.Instance().Vote());
            builder.Add("投票", 2,
                        item => item.Action("_Activities", "Activity", string.Empty, newRouteValues, false));
        }
    }
}
