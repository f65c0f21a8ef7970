using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Brivivel.UI.Navigations
{
    /// <summary>
    /// Builds menus: gathers the items that every navigation provider of a menu adds, and marks
    /// the items that lead to the current request.
    /// </summary>
    public class NavigationManager
    {
        /// <summary>
        /// Every registered navigation provider (injected; when not set, taken from MVC's resolver).
        /// </summary>
        public IEnumerable<INavigationProvider> navigationProviders { get; set; }

        /// <summary>
        /// The items of the named menu from all its providers, for the given context (or null).
        /// </summary>
        public IEnumerable<MenuItem> BuildMenu(string menuName, RouteValueDictionary routeValues)
        {
            NavigationBuilder builder = new NavigationBuilder();
            IEnumerable<INavigationProvider> providers = navigationProviders ?? DependencyResolver.Current.GetServices<INavigationProvider>();
            foreach (INavigationProvider provider in providers)
            {
                if (string.Equals(provider.MenuName, menuName, StringComparison.OrdinalIgnoreCase))
                {
                    provider.BuildMenu(builder, routeValues);
                }
            }

            return builder.MenuItems;
        }

        /// <summary>
        /// The items that the given step adds.
        /// </summary>
        public IEnumerable<MenuItem> BuildMenu(Action<NavigationBuilder> build)
        {
            NavigationBuilder builder = new NavigationBuilder();
            build(builder);
            return builder.MenuItems;
        }

        /// <summary>
        /// Marks selected each item whose action is the current request's (with the same route
        /// values), and each item above it. When no item has the action, the items of the
        /// request's controller are taken. Items already selected stay so.
        /// </summary>
        public IEnumerable<MenuItem> CheckSelected(IEnumerable<MenuItem> menuItems, HttpRequestBase request)
        {
            List<MenuItem> items = menuItems.ToList();
            RouteData routeData = request.RequestContext.RouteData;
            string area = routeData.DataTokens["area"] as string ?? string.Empty;
            string controller = routeData.GetRequiredString("controller");
            string action = routeData.GetRequiredString("action");

            if (!Mark(items, item => IsAction(item, area, controller) && string.Equals(item.ActionName, action, StringComparison.OrdinalIgnoreCase) && HasRouteValues(item, routeData, request)))
            {
                Mark(items, item => IsAction(item, area, controller));
            }

            return items;
        }

        /// <summary>
        /// Selects the items (at any depth) that match, and their parents; true if any matched.
        /// </summary>
        private static bool Mark(IEnumerable<MenuItem> items, Func<MenuItem, bool> matches)
        {
            bool any = false;
            foreach (MenuItem item in items)
            {
                bool childMatched = Mark(item.ChildMenuItems, matches);
                if (childMatched || matches(item))
                {
                    item.Selected = true;
                    any = true;
                }
            }

            return any;
        }

        private static bool IsAction(MenuItem item, string area, string controller)
        {
            return item.ActionName != null
                && string.Equals(item.AreaName, area, StringComparison.OrdinalIgnoreCase)
                && string.Equals(item.ControllerName, controller, StringComparison.OrdinalIgnoreCase);
        }

        private static bool HasRouteValues(MenuItem item, RouteData routeData, HttpRequestBase request)
        {
            foreach (KeyValuePair<string, object> value in item.RouteValues)
            {
                object current = routeData.Values.ContainsKey(value.Key) ? routeData.Values[value.Key] : request.QueryString[value.Key];
                if (!string.Equals(Convert.ToString(value.Value), Convert.ToString(current), StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
