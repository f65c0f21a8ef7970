/*
 * Adds two quick-publish entries, one for writing an article and one for uploading a file. Both
 * open the root-area Knowledge controller's _SelectKB action in a new window and are shown in the
 * Brivivel.Home area. They differ only in the type route value, "Wiki" or "Attachment".
 */
using Brivivel.Core;
using Brivivel.Core.Components.Users;
using Brivivel.Core.UI;
using Brivivel.UI.Navigations;
using System.Web.Routing;

namespace Brivivel.Document.Providers
{
    public class QuickPublishNavigationProvider : INavigationProvider
    {
        public string MenuName
        {
            get { return MenuNames.Instance().QuickPublish(); }
        }

        public void BuildMenu(NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            // Each entry copies the incoming values into its own dictionary, so adding type never
            // leaks into the other entry or into the caller's dictionary. A null routeValues
            // starts from an empty dictionary.
            var wikiRouteValues = new RouteValueDictionary(routeValues ?? new RouteValueDictionary());
            wikiRouteValues.Add("type", "Wiki");
            builder.Add("写文章", 6, item => item.Action("_SelectKB", "Knowledge", string.Empty, wikiRouteValues).TargetBlank().AddDisplayArea("Brivivel.Home"));
            var attachmentRouteValues = new RouteValueDictionary(routeValues ?? new RouteValueDictionary());
            attachmentRouteValues.Add("type", "Attachment");
            builder.Add("传文件", 7, item => item.Action("_SelectKB", "Knowledge", string.Empty, attachmentRouteValues).TargetBlank().AddDisplayArea("Brivivel.Home"));
        }
    }
}
