/*
 * Registers the document area under the name held in Area, which SiteUrlsExtensions and
 * MainMenuNavigationProvider also use. Routes are tried in registration order, so the specific
 * folder route comes before the general ones.
 */
using System.Web.Mvc;

namespace Brivivel.Document
{
    public class RouteRegistration : AreaRegistration
    {
        public static readonly string Area = "Brivivel.Document";
        public override string AreaName
        {
            get
            {
                return Area;
            }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            // kbId must be digits, or digits in braces such as {12}. This keeps action names like
            // Document/_List from being read as a folder id.
            context.MapRoute(
                 RouteRegistration.Area + ".Directory",
                 "Document/{kbId}",
                  new { controller = "Document", action = "Index" },
                  new { kbId = @"(\d+)|(\{\d+\})" }
            );
            context.MapRoute(
                 RouteRegistration.Area + ".Index",
                 "Document",
                  new { controller = "Document", action = "Index" });
            // Any other single segment after Document names a DocumentController action. Default2
            // lets a second segment pick another controller.
            context.MapRoute(
                 RouteRegistration.Area + ".Default1",
                 "Document/{action}",
                 new { controller = "Document" });
            context.MapRoute(
                 RouteRegistration.Area + ".Default2",
                 "Document/{controller}/{action}"
             );
        }
    }
}
