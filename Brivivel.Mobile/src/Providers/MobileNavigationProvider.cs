/*
 * Supplies the mobile menu, which is named by MenuNames.Instance().Mobile(), and adds three items
 * to it, each with an icon.
 */
using Brivivel.Core.UI;
using Brivivel.UI.Navigations;
using System.Web.Routing;

namespace Brivivel.Mobile.Providers
{
    public class MobileNavigationProvider : INavigationProvider
    {
        public string MenuName
        {
            get { return MenuNames.Instance().Mobile(); }
        }
        public void BuildMenu(NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            // This first item sets an icon but no URL.
            builder.Add("企信", 1, item =>
            {
                item
                    .Icon("/Content/images/mobile/module_message.png");
            });
            builder.Add("消息", 2, item =>
            {
                // The browser does not send the part after #, so the server sees only /Mobile and
                // Default1 serves MobileController.Index. Client script then handles
                // #/Information.
                item
                    .Url("/Mobile#/Information")
                    .Icon("/Content/images/mobile/module_Information.png");
            });
            builder.Add("工作", 3, item =>
            {
                item
                    .Url("/Mobile#/Work")
                    .Icon("/Content/images/mobile/module_work.png");
            });
        }
    }
}
