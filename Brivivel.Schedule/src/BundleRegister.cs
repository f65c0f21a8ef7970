/*
 * Registers the calendar's style and script bundles with ASP.NET bundling, building every file
 * path from the current application area's fullcalendar content folder.
 */
using Brivivel;
using Brivivel.UI;
using System.Web.Optimization;

namespace Brivivel.Schedule
{
    public class BundleRegister : IBundleRegister
    {
        public void Register(BundleCollection bundles)
        {
            // CssRewriteUrlTransform rewrites relative url() references in each stylesheet so
            // images still resolve when the CSS is served from the bundle path.
            bundles.Add(new StyleBundle("~/Bundle/Styles/Calendar").Include(
                "~/Applications/" + RouteRegistration.Area + "/Content/fullcalendar-2.0.0-beta2/fullcalendar/fullcalendar.css",
                new CssRewriteUrlTransform())
                .Include("~/Applications/" + RouteRegistration.Area + "/Content/fullcalendar-2.0.0-beta2/fullcalendar/fullcalendar-new.css",
                new CssRewriteUrlTransform()));

            // Scripts are emitted in include order: moment comes first because fullcalendar
            // depends on it, and the zh-cn locale file comes after fullcalendar.
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/Calendar").Include(
                "~/Applications/" + RouteRegistration.Area + "/Content/fullcalendar-2.0.0-beta2/lib/moment.min.js",
                "~/Applications/" + RouteRegistration.Area + "/Content/fullcalendar-2.0.0-beta2/fullcalendar/fullcalendar.min.js",
                "~/Applications/" + RouteRegistration.Area + "/Content/fullcalendar-2.0.0-beta2/fullcalendar/lang/zh-cn.js"));
        }
    }
}
