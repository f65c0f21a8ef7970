/*
 * Adds one address book entry with an image icon path to the mobile menu named by MenuName. Unlike
 * the main menu provider, it sets no action on the entry.
 */
using System.Web.Routing;
using Brivivel.Core.UI;
using Brivivel.UI.Navigations;

namespace Brivivel.AddressBook.Providers
{
    public class MobileNavigationProvider : INavigationProvider
    {
        public string MenuName
        {
            get { return MenuNames.Instance().Mobile(); }
        }

        public void BuildMenu(UI.Navigations.NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            builder.Add("通讯录", 4, item =>
            {
                item.Icon("/Content/images/mobile/module_addressbook.png");
            });
        }
    }
}
