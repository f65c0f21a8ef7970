/*
 * Adds one item to the main menu through builder.Add, linking it to the KB controller's
 * KnowledgeBase action in this area with the icon-drawer3 icon.
 */
using Brivivel.UI.Navigations;
using System;
using Brivivel.Core;

namespace Brivivel.KB.Providers
{
    public class MainMenuNavigationProvider : Brivivel.UI.Navigations.INavigationProvider
    {
        public string MenuName
        {
            get { return Core.UI.MenuNames.Instance().MainMenu(); }
        }

        public void BuildMenu(NavigationBuilder builder, System.Web.Routing.RouteValueDictionary routeValues=null)
        {
            builder.Add("公司文库", 8, item => { 

              item.Action("KnowledgeBase", "KB", RouteRegistration.Area)
                                        .Icon("icon-drawer3");

            });

        }
    }
}
