/*
 * Registers the schedule area's MVC routes.
 */
using System.Web.Mvc;

namespace Brivivel.Schedule
{
    public class RouteRegistration : AreaRegistration
    {
        public static readonly string Area = "Brivivel.Schedule";
        public override string AreaName
        {
            get
            {
                return Area;
            }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            // A bare "Schedule" URL goes to the Schedule controller's Index action.
            context.MapRoute("Brivivel.Schedule.Index", "Schedule", new { controller = "Schedule", action = "Index" });

            context.MapRoute("Brivivel.Mobile.Schedule.Detail", "M/Schedule/ScheduleDetail",
                new { controller = "Mobile", action = "ScheduleDetail" });
            
            // Routes are tried in registration order, so "Schedule/X" matches here with X as an
            // action on the Schedule controller before the two-segment pattern is considered.
            context.MapRoute("Brivivel.Schedule.Default1", "Schedule/{action}", new { controller = "Schedule" });
            // Two segments after "Schedule" choose both controller and action, as in
            // "Schedule/Mobile/ScheduleDetail".
            context.MapRoute("Brivivel.Schedule.Default2", "Schedule/{controller}/{action}");
        }
    }
}
