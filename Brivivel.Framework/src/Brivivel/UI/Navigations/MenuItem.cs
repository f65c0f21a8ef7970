using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Routing;

namespace Brivivel.UI.Navigations
{
    /// <summary>
    /// One item of a built menu: its text, link and icon, whether it is selected, and its child items.
    /// </summary>
    public class MenuItem
    {
        public MenuItem(string text, int order)
        {
            Text = text;
            Order = order;
            DisplayAreas = new List<string>();
            ChildMenuItems = new List<MenuItem>();
        }

        public string Text { get; internal set; }

        /// <summary>
        /// Position among its siblings, smallest first.
        /// </summary>
        public int Order { get; internal set; }

        public string Url { get; internal set; }

        /// <summary>
        /// An icon's CSS class (such as "icon-home") or an image's path.
        /// </summary>
        public string Icon { get; internal set; }

        /// <summary>
        /// Whether the item is the current one (set by NavigationManager.CheckSelected) or selected
        /// from the start.
        /// </summary>
        public bool Selected { get; set; }

        /// <summary>
        /// Whether the link's content is loaded into the page by script.
        /// </summary>
        public bool IsAjax { get; internal set; }

        /// <summary>
        /// Whether the link opens in a new window.
        /// </summary>
        public bool TargetBlank { get; internal set; }

        /// <summary>
        /// The areas in which the item is shown; empty means everywhere.
        /// </summary>
        public IList<string> DisplayAreas { get; private set; }

        public IList<MenuItem> ChildMenuItems { get; internal set; }

        /// <summary>
        /// The action the item links to; null for an item given by URL.
        /// </summary>
        public string AreaName { get; internal set; }

        public string ControllerName { get; internal set; }

        public string ActionName { get; internal set; }

        public RouteValueDictionary RouteValues { get; internal set; }

        /// <summary>
        /// Whether the item is shown in the area: true when it names no areas or names this one.
        /// </summary>
        public bool IsDisplayedIn(string area)
        {
            return !DisplayAreas.Any() || DisplayAreas.Contains(area ?? string.Empty, StringComparer.OrdinalIgnoreCase);
        }
    }
}
