/*
 * Adds a schedule entry to the main menu. MenuName ties this provider to the main menu, and
 * BuildMenu registers the item.
 */
using Brivivel.UI.Navigations;
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Brivivel.Core.UI;
using Brivivel.Schedule;

namespace Brivivel.Schedule.Providers
{
    public class MainMenuNavigationProvider : INavigationProvider
    {
        public string MenuName
        {
            get
            {
                return MenuNames.Instance().MainMenu();
            }
        }
        public void BuildMenu(NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            // Position 2 sets the entry's order. The item links to the Schedule controller's Index
            // action in this area and uses a list icon.
            builder.Add("日程", 2, item =>
                {
                    item.Action("Index", "Schedule", RouteRegistration.Area).Icon("icon-list");
                });
        }
    }
}
