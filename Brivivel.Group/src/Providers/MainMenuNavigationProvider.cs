/*
 * Registers the group module's entry in the main menu: MenuName ties the provider to the main
 * menu, and BuildMenu adds a "群组" item that links to the group area's Index action with the users
 * icon.
 */
using System;
using Brivivel.UI.Navigations;
using Brivivel.Core.UI;
using System.Web.Routing;
using Brivivel.Core;

namespace Brivivel.Group.Providers
{
    public class MainMenuNavigationProvider : INavigationProvider
    {

        public string MenuName
        {
            get { return MenuNames.Instance().MainMenu(); }
        }

        public void BuildMenu(NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            builder.Add("群组", 5, item => item
                .Action("Index", "Group", RouteRegistration.Area)
                .Icon("icon-users")
            );
        }
    }
}
