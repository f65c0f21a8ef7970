using System;
using System.Collections.Generic;
using System.Linq;

namespace Brivivel.UI.Navigations
{
    /// <summary>
    /// Collects the items of one menu. Items of the same text, from one provider or several, make
    /// one item whose child items are put together.
    /// </summary>
    public class NavigationBuilder
    {
        private readonly List<MenuItem> menuItems = new List<MenuItem>();

        /// <summary>
        /// Adds an item, or sets up further the item of the same text.
        /// </summary>
        public NavigationBuilder Add(string text, int order, Action<MenuItemBuilder> configure)
        {
            AddOrMerge(menuItems, text, order, configure);
            return this;
        }

        /// <summary>
        /// The items, each level in order.
        /// </summary>
        public IEnumerable<MenuItem> MenuItems
        {
            get { return Sort(menuItems); }
        }

        internal static void AddOrMerge(IList<MenuItem> items, string text, int order, Action<MenuItemBuilder> configure)
        {
            MenuItem item = items.FirstOrDefault(n => n.Text == text);
            if (item == null)
            {
                item = new MenuItem(text, order);
                items.Add(item);
            }

            if (configure != null)
            {
                configure(new MenuItemBuilder(item));
            }
        }

        private static List<MenuItem> Sort(IEnumerable<MenuItem> items)
        {
            List<MenuItem> sorted = items.OrderBy(n => n.Order).ToList();
            foreach (MenuItem item in sorted)
            {
                item.ChildMenuItems = Sort(item.ChildMenuItems);
            }

            return sorted;
        }
    }
}
