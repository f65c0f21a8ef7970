/*
 * Registers the address book in the main menu: MenuName selects that menu, and BuildMenu adds one
 * entry linking to this area's Index action with the icon-address-book icon class.
 */
using System.Web.Routing;
using Brivivel.Core.UI;
using Brivivel.UI.Navigations;

namespace Brivivel.AddressBook.Providers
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

        public void BuildMenu(UI.Navigations.NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            builder.Add("通讯录", 6, item =>
            {
                item.Action("Index", "AddressBook", RouteRegistration.Area).Icon("icon-address-book");
            });
        }
    }
}
