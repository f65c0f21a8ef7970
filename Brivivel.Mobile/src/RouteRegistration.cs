/*
 * Registers the Brivivel.Mobile area and its two routes.
 */
using System.Web.Mvc;

namespace Brivivel.Mobile
{
    public class RouteRegistration : AreaRegistration
    {
        public static readonly string Area = "Brivivel.Mobile";

        public override string AreaName
        {
            get { return Area; }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            // This route is checked first. Mobile/EmotionLibrary matches it with controller
            // Mobile, but Mobile/Information/_InfoCountData has three segments, so it falls
            // through to Default2.
            context.MapRoute(
                Area + ".Default1",
                "Mobile/{action}",
                new { controller = "Mobile", action = "Index" }
            );
            // There are no defaults here, so the URL must name both the controller and the action.
            // The constraint accepts only letters and underscores as the controller name.
            context.MapRoute(
                Area + ".Default2",
                "Mobile/{controller}/{action}",
                null,
                new { controller = "[_A-Za-z]+" }
            );
        }
    }
}
