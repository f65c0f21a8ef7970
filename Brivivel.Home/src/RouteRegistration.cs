/*
 * Registers this MVC area under its name. "Home" maps to Index, and "Home/{action}" maps to any
 * Home action, with Index as the default. The other area name is used for the control-panel menu
 * link.
 */
using System.Web.Mvc;
using Brivivel.Core.UI;

namespace Brivivel.Home
{
    public class RouteRegistration : AreaRegistration
    {
        public static readonly string Area = "Brivivel.Home";
        public static readonly string ControlpanelArea = "Brivivel.Controlpanel";

        public override string AreaName => Area;

        public override void RegisterArea(AreaRegistrationContext context)
        {
            context.MapRoute("Brivivel.Home.Index", "Home", new { controller = "Home", action = "Index" });
            context.MapRoute("Brivivel.Home.Default", "Home/{action}", new { controller = "Home", action = "Index" });
        }
    }
}
