/*
 * Registers the MVC area "Brivivel.ControlPanel". Its public Area string is the area name that URL
 * builders and the admin menu pass.
 */
using System.Web.Mvc;

namespace Brivivel.ControlPanel
{
    public class RouteRegistration : AreaRegistration
    {
         public static readonly string Area = "Brivivel.ControlPanel";

         public override string AreaName
        {
            get { return Area; }
        }

         public override void RegisterArea(AreaRegistrationContext context)
        {
            // Order matters because routes are tried top down. "ControlPanel" and
            // "ControlPanel/Home" reach ControlPanel.Home, "ControlPanel/Login" matches Default1,
            // and other controllers need both segments of Default2.
            context.MapRoute("Brivivel.ControlPanel", "ControlPanel", new { controller = "ControlPanel", action = "Home" });

            context.MapRoute("Brivivel.ControlPanel.Home", "ControlPanel/Home", new { controller = "ControlPanel", action = "Home" });

            context.MapRoute("Brivivel.ControlPanel.Default1", "ControlPanel/{action}", new { controller = "ControlPanel" });

            context.MapRoute("Brivivel.ControlPanel.Default2", "ControlPanel/{controller}/{action}");
        }
    }
}
