/*
 * Registers the microblog area's routes under the name held in Area, which SiteUrlsExtensions also
 * passes when building URLs. Fixed-pattern routes for topic, detail, mobile detail and forward are
 * mapped before the two generic fallbacks.
 */
namespace Brivivel.Microblog
{
    using System.Web.Mvc;
    using Brivivel.Mvc.Routes;

    public class RouteRegistration : AreaRegistration
    {
        /*! Area全称,统一用法 */
        public static readonly string Area = "Brivivel.Microblog";

        public override string AreaName
        {
            get { return Area; }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            // The constraint accepts a plain number such as 12 or a number in braces such as {12}.
            context.MapRoute(
                Area + ".Topic",
                "Microblog/Topic/{topicId}",       // URL with parameters 
                new { controller = "Microblog", action = "Topic" },  // Parameter defaults
                new { topicId = "(\\d+)|(\\{\\d+\\})" }
            );

            context.MapRoute(
                Area + ".Detail",
                "Microblog/Detail/{microblogId}",       // URL with parameters 
                new { controller = "Microblog", action = "Detail" },  // Parameter defaults
                new { microblogId = "(\\d+)|(\\{\\d+\\})" }
            );
            // This route is named outside the Area prefix and sends M/Microblog/Detail URLs to the
            // Mobile controller's DetailData action.
            context.MapRoute(
                "Brivivel.Mobile.Microblog.Detail",
                "M/Microblog/Detail/{microblogId}",       // URL with parameters 
                new { controller = "Mobile", action = "DetailData" },  // Parameter defaults
                new { microblogId = "(\\d+)|(\\{\\d+\\})" }
            );
            
            context.MapRoute(
                Area + ".Forward",
                "Microblog/Forward/{microblogId}",       // URL with parameters 
                new { controller = "Microblog", action = "_Forward" },  // Parameter defaults
                new { microblogId = "(\\d+)|(\\{\\d+\\})" }
            );

            context.MapRoute(
               Area + ".Default1",
               "Microblog/{action}",       // URL with parameters 
               new { controller = "Microblog" }  // Parameter defaults
           );

            // This route is registered last because routes are tried in order. Its pattern would
            // also match a three-segment URL such as Microblog/Topic/5, treating Topic as the
            // controller.
            context.MapRoute(
                Area + ".Default2",
                "Microblog/{controller}/{action}"
            );
        }
    }
}
