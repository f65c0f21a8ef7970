/*
 * Adds a library entry to the mobile menu that links to the mobile app's KB route and shows the
 * knowledge-base module icon.
 */
using Brivivel.Core.UI;
using Brivivel.UI.Navigations;
using System.Web.Routing;

namespace Brivivel.KB.Providers
{
    public class MobileNavigationProvider : INavigationProvider
    {
        public string MenuName
        {
            get { return MenuNames.Instance().Mobile(); }
        }

        public void BuildMenu(NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            builder.Add("文库", 5, item =>
            {
                item.Url("/Mobile#/KB")
                    .Icon("/Content/images/mobile/module_knowledgebase.png");
            });
        }
    }
}
