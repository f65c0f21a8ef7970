/*
 * Registers the site's URL routes. Area routes go first, then fixed paths, numeric detail routes
 * for users, wiki, attachments and announcements, controller-scoped action routes, and a catch-all
 * controller/action route. Order matters because MVC tries routes top to bottom and uses the first
 * one that matches.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace Brivivel.Web
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            // Area registrations run before any of the routes below are added.
            AreaRegistration.RegisterAllAreas();

            routes.MapRoute(
                name: "Brivivel.Root", 
                url: "",
                defaults: new { controller = "Common", action = "Root" }
            );

            routes.MapRoute(
                name: "SystemMessage",
                url: "SystemMessage",
                defaults: new { controller = "Shared", action = "SystemMessage" }
            );
            
            routes.MapRoute(
                name: "Error404",
                url: "Error/404",
                defaults: new { controller = "Shared", action = "Error404" }
            );
                       
            // The whole segment must match. User/42 and User/{42} pass, while User/abc fails this
            // route and reaches Default as controller User, action abc.
            routes.MapRoute(
                name: "User.Profile",
                url: "User/{userId}",
                defaults: new { controller = "User", action = "_Profile" },
                constraints: new { userId = "(\\d+)|(\\{\\d+\\})" }
            );

            // The action has no default, so a bare Knowledge URL does not match here.
            routes.MapRoute(
                name: "Knowledge",
                url: "Knowledge/{action}",
                defaults: new
                {
                    controller = "Knowledge"
                }
            );
            
            // This route must stay above Wiki/{action}, or Wiki/5 would be read as an action named
            // 5.
            routes.MapRoute(
                name: "Wiki.Detail",
                url: "Wiki/{id}",
                defaults: new { controller = "Wiki", action = "Detail" },
                constraints: new { id = "(\\d+)|(\\{\\d+\\})" }
            );

            routes.MapRoute(
                name: "Wiki",
                url: "Wiki/{action}",
                defaults: new
                {
                    controller = "Wiki"
                }
            );

            // Same ordering rule as Wiki: the numeric Detail route precedes Attachment/{action}.
            routes.MapRoute(
                name: "Attachment.Detail",
                url: "Attachment/{id}",
                defaults: new { controller = "Attachment", action = "Detail" },
                constraints: new { id = "(\\d+)|(\\{\\d+\\})" }
            );

            routes.MapRoute(
                name: "Attachment",
                url: "Attachment/{action}",
                defaults: new
                {
                    controller = "Attachment"
                }
            );
                        
            routes.MapRoute(
                name: "Announcement.Detail",
                url: "Announcement/{announcementId}",
                defaults: new { controller = "Announcement", action = "AnnouncementDetail" },
                constraints: new { announcementId = "(\\d+)|(\\{\\d+\\})" }
            );

            // Requests for .axd handlers are kept away from the Default route below.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            // No defaults are given, so both segments are required. Shared/Index goes to
            // SharedController.Index, with controllers looked up in Brivivel.Web.Controllers.
            routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}",
                namespaces: new[] { "Brivivel.Web.Controllers" }
            );
        }
    }
}
