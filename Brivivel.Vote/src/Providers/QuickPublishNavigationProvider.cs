/*
 * Adds a "发投票" (post a vote) entry at position 5 of the quick-publish menu. It points to the Vote
 * controller's _Create action in this area and passes routeValues through as given, even when
 * null.
 */
using Brivivel.Core.UI;
using Brivivel.UI.Navigations;
using System.Web.Routing;
using Brivivel.Vote;
using Brivivel.Vote.Extensions;
using Brivivel.Core.TenantTypes;

namespace Brivivel.Vote.Providers
{
    public class QuickPublishNavigationProvider : INavigationProvider
    {
        public string MenuName
        {
            get { return MenuNames.Instance().QuickPublish(); }
        }

        public void BuildMenu(NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            builder.Add("发投票",
                        5,
                        item => item.Action("_Create",
                                            "Vote",
                                            RouteRegistration.Area,
                                            routeValues,
                                            false));
        }
    }
}
