/*
 * Registers the Brivivel.Organization MVC area and its four routes, which MVC tries in the order
 * they are added.
 */
using System.Web.Mvc;

namespace Brivivel.Organization
{
    public class RouteRegistration : AreaRegistration
    {
        public static readonly string Area = "Brivivel.Organization";

        public override string AreaName
        {
            get
            {
                return Area;
            }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            context.MapRoute(
                "Brivivel.Organization.Index",
                "Organization",
                new { controller = "Organization", action = "Index" }
            );

            // The constraint sends only an all-digit id, or digits wrapped in braces, to Home, and
            // MVC anchors the pattern to the whole segment. So /Organization/42 gets id 42, while
            // /Organization/Members fails the constraint and falls to the next route as an action
            // name.
            context.MapRoute(
                "Brivivel.Organization.Home",
                "Organization/{id}",
                new { controller = "Organization", action = "Home" },
                new { id = @"(\d+)|(\{\d+\})" }
            );

            context.MapRoute(
                "Brivivel.Organization.Default1",
                "Organization/{action}",
                new { controller = "Organization" }
            );

            context.MapRoute(
                "Brivivel.Organization.Default2",
                "Organization/{controller}/{action}"
            );
        }
    }
}
