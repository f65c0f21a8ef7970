/*
 * Registers the groups' MVC area and maps its routes, which are tried in the order added: "Group"
 * goes to the index, "Group/{id}" goes to a group's home, and other paths go to an action or
 * controller.
 */
using System.Web.Mvc;

namespace Brivivel.Group
{
    /// <summary>
    /// The groups' area: Group opens the groups' home, Group/{id} a group's home.
    /// </summary>
    public class RouteRegistration : AreaRegistration
    {
        /// <summary>
        /// The link helpers and the main menu entry pass this same name when they build URLs for
        /// this area.
        /// </summary>
        public static readonly string Area = "Brivivel.Group";

        public override string AreaName
        {
            get { return Area; }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            context.MapRoute(
                name: "Brivivel.Group.Index",
                url: "Group",
                defaults: new { controller = "Group", action = "Index" }
            );

            // This route must stay before Default1, or "Group/42" would be read as an action named
            // "42"; the constraint accepts "42" or "{42}".
            context.MapRoute(
                name: "Brivivel.Group.Home",
                url: "Group/{id}",
                defaults: new { controller = "Group", action = "Home" },
                constraints: new { id = @"(\d+)|(\{\d+\})" }
            );

            context.MapRoute(
                name: "Brivivel.Group.Default1",
                url: "Group/{action}",
                defaults: new { controller = "Group" }
            );

            context.MapRoute(
                name: "Brivivel.Group.Default2",
                url: "Group/{controller}/{action}"
            );
        }
    }
}
