/*
 * Registers the Brivivel.Project MVC area and its four routes, which are matched in the order they
 * are added here.
 */
using System.Web.Mvc;

namespace Brivivel.Project
{
    public class RouteRegistration : AreaRegistration
    {
        public static readonly string Area = "Brivivel.Project";

        public override string AreaName
        {
            get
            {
                return RouteRegistration.Area;
            }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            context.MapRoute(
                name: "Brivivel.Project.Index",
                url: "Project",
                defaults: new { controller = "Project", action = "Index" }
            );

            // The constraint accepts digits or digits in braces, such as Project/42 or
            // Project/{42}. A non-numeric segment such as Project/List falls through to the next
            // route and is treated as an action.
            context.MapRoute(
                name: "Brivivel.Project.Home",
                url: "Project/{id}",
                defaults: new { controller = "Project", action = "Home" },
                constraints: new { id = @"(\d+)|(\{\d+\})" }
            );

            context.MapRoute(
                name: "Brivivel.Project.Default1",
                url: "Project/{action}",
                defaults: new { controller = "Project" }
            );

            // Reached only by three-segment paths: Project/Task/Edit resolves to controller Task
            // and action Edit.
            context.MapRoute(
                name: "Brivivel.Project.Default2",
                url: "Project/{controller}/{action}"
            );
        }
    }
}
