/*
 * Adds two entries to the information-flow menu: an article feed limited to wiki activities, and a
 * team library tab. The feed item is shown in the organization, project and group areas, while the
 * library item is shown only in the group area.
 */
using Brivivel.Core.Components.Activities;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Wikies;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.UI;
using Brivivel.UI.Navigations;
using System.Web.Routing;
using Brivivel.Core;

namespace Brivivel.KB.Providers
{
    public class InformationFlowNavigationProvider : INavigationProvider
    {
        public string MenuName
        {
            get { return MenuNames.Instance().InformationFlow(); }
        }

        public void BuildMenu(Brivivel.UI.Navigations.NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            // The route values are copied, so adding the activity type leaves the caller's
            // dictionary unchanged. When no values come in, a fresh dictionary is used.
            var newRouteValues = routeValues != null ? new RouteValueDictionary(routeValues) : new RouteValueDictionary();
            newRouteValues.Add("activityTenantTypeId", TenantTypeIds.Instance().Wiki());
            builder.Add("文章", 3, item =>
            {
                //企业动态
                item.Action("_Activities", "Activity", string.Empty, newRouteValues, false)
                    .AddDisplayArea("Brivivel.Organization")
                    .AddDisplayArea("Brivivel.Project")
                    .AddDisplayArea("Brivivel.Group");
            
            });

            // The owner type and id are read from the incoming route values, with null and 0
            // passed as defaults. They are then sent to the library action as tenantTypeId and
            // teamId.
            var ownerTenantTypeId = routeValues.Get("ownerTenantTypeId", default(string));
            var ownerId = routeValues.Get("ownerId", 0L);
            builder.Add("文库", 4, item =>
            {
                //项目知识库
                item.Action("TeamKnowledgeBaseInTab", "KB", RouteRegistration.Area, 
                    new RouteValueDictionary() { { "teamId", ownerId }, { "tenantTypeId", ownerTenantTypeId } }, false)
                    .AddDisplayArea("Brivivel.Group");
            });

        }

    }
}
