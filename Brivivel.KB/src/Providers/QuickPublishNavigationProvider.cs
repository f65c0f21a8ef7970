/*
 * Adds two quick-publish menu entries, one for writing an article and one for uploading a file,
 * that both point at the _SelectKB action of the Knowledge controller. Each entry builds its own
 * copy of the incoming route values and adds a "type" of "Wiki" or "Attachment".
 */
using Brivivel.Core.UI;
using Brivivel.UI.Navigations;
using System.Web.Routing;

namespace Brivivel.KB.Providers
{
    /// <summary>
    /// Adds "write article" and "upload file" entries to the quick-publish menu.
    /// </summary>
    public class QuickPublishNavigationProvider : INavigationProvider
    {
        public string MenuName
        {
            get { return MenuNames.Instance().QuickPublish(); }
        }

        /// <summary>
        /// A null routeValues is replaced by an empty dictionary before it is copied. The caller's
        /// dictionary must not already hold a "type" key, because Add on the copy would throw.
        /// </summary>
        public void BuildMenu(NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            //知识库快速发布文章
            var wikiRouteValues = new RouteValueDictionary(routeValues ?? new RouteValueDictionary()); wikiRouteValues.Add("type", "Wiki");
            // Both entries open the same KB picker; only the "type" value tells articles from
            // files.
            builder.Add("写文章", 6, item =>
            {
                // The area is an empty string here, while the library's URL helpers use
                // RouteRegistration.Area.
                item.Action("_SelectKB", "Knowledge", string.Empty, wikiRouteValues, false)
                    .TargetBlank()
                    .AddDisplayArea("Brivivel.Organization")
                    .AddDisplayArea("Brivivel.Project")
                    .AddDisplayArea("Brivivel.Group");
            });

            //知识库快速发布文件
            var attachmentRouteValues = new RouteValueDictionary(routeValues ?? new RouteValueDictionary()); attachmentRouteValues.Add("type", "Attachment");
            // Sort order 7 places the upload entry after the write entry at 6.
            builder.Add("传文件", 7, item =>
            {
                // This entry uses a separate copy of the route values, so its "type" is not mixed
                // with the article entry's value.
                item.Action("_SelectKB", "Knowledge", string.Empty, attachmentRouteValues, false)
                    .TargetBlank()
                    .AddDisplayArea("Brivivel.Organization")
                    .AddDisplayArea("Brivivel.Project")
                    .AddDisplayArea("Brivivel.Group");
            });

        }
    }
}
