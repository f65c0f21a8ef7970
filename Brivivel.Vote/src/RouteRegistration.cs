/*
 * Registers the "Brivivel.Vote" MVC area, whose name is shared through Area with the providers.
 */
using System.Web.Mvc;

namespace Brivivel.Vote
{
    public class RouteRegistration : AreaRegistration 
    {
        public static readonly string Area = "Brivivel.Vote";

        public override string AreaName 
        {
            get 
            {
                return Area;
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // "Vote/{action}" defaults to the Vote controller, so "Vote/_Create" lands here. Paths
            // with two segments after "Vote" fall through to the next route.
            context.MapRoute(
                "Brivivel.Vote.Default1",
                "Vote/{action}",
                new { controller = "Vote" }
            );

            // Has no defaults, so both controller and action must appear in the URL.
            context.MapRoute(
                "Brivivel.Vote.Default2",
                "Vote/{controller}/{action}"
            );
        }
    }
}
