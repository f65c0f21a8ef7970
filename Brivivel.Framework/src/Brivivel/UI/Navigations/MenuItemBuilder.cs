using System;
using System.Linq;
using System.Web.Routing;
using Brivivel.Mvc.Routes;

namespace Brivivel.UI.Navigations
{
    /// <summary>
    /// Sets up one menu item, step by step: its link, icon, display areas and child items.
    /// </summary>
    public class MenuItemBuilder
    {
        private readonly MenuItem item;

        public MenuItemBuilder(MenuItem item)
        {
            this.item = item;
        }

        /// <summary>
        /// Links the item to an action of an area (string.Empty for the site's own controllers).
        /// </summary>
        public MenuItemBuilder Action(string actionName, string controllerName, string areaName)
        {
            return Action(actionName, controllerName, areaName, null, false);
        }

        public MenuItemBuilder Action(string actionName, string controllerName, string areaName, RouteValueDictionary routeValues)
        {
            return Action(actionName, controllerName, areaName, routeValues, false);
        }

        /// <summary>
        /// Links the item to an action with route values; targetBlank opens the link in a new window.
        /// </summary>
        public MenuItemBuilder Action(string actionName, string controllerName, string areaName, RouteValueDictionary routeValues, bool targetBlank)
        {
            item.ActionName = actionName;
            item.ControllerName = controllerName;
            item.AreaName = areaName ?? string.Empty;
            item.RouteValues = new RouteValueDictionary(routeValues ?? new RouteValueDictionary());
            item.Url = CachedUrlHelper.Action(actionName, controllerName, item.AreaName, item.RouteValues);
            item.TargetBlank = item.TargetBlank || targetBlank;
            return this;
        }

        /// <summary>
        /// Links the item to a URL.
        /// </summary>
        public MenuItemBuilder Url(string url)
        {
            item.Url = url;
            return this;
        }

        public MenuItemBuilder Icon(string icon)
        {
            item.Icon = icon;
            return this;
        }

        public MenuItemBuilder TargetBlank()
        {
            item.TargetBlank = true;
            return this;
        }

        public MenuItemBuilder IsAjax()
        {
            item.IsAjax = true;
            return this;
        }

        /// <summary>
        /// Marks the item selected from the start.
        /// </summary>
        public MenuItemBuilder Selected()
        {
            item.Selected = true;
            return this;
        }

        /// <summary>
        /// Shows the item in the area (an item naming no areas is shown everywhere).
        /// </summary>
        public MenuItemBuilder AddDisplayArea(string area)
        {
            if (!item.DisplayAreas.Contains(area, StringComparer.OrdinalIgnoreCase))
            {
                item.DisplayAreas.Add(area);
            }

            return this;
        }

        /// <summary>
        /// Adds a child item, or sets up further the child of the same text.
        /// </summary>
        public MenuItemBuilder Add(string text, int order, Action<MenuItemBuilder> configure)
        {
            NavigationBuilder.AddOrMerge(item.ChildMenuItems, text, order, configure);
            return this;
        }
    }
}
