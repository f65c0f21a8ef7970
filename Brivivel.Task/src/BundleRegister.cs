/*
 * Registers five script bundles for the task area, each mapping one virtual bundle path to one or
 * more scripts under the area's Scripts folder, so a view can reference one bundle URL in place of
 * each file.
 */
using Brivivel.UI;
using System.Web.Optimization;

namespace Brivivel.Task
{
    public class BundleRegister : IBundleRegister
    {
        public void Register(BundleCollection bundles)
        {
            // Every script path is built from RouteRegistration.Area, so changing the area name
            // moves all these paths with it.
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/Task/Common").Include("~/Applications/" + RouteRegistration.Area + "/Scripts/taskicheck.js", "~/Applications/" + RouteRegistration.Area + "/Scripts/detail.js", "~/Applications/" + RouteRegistration.Area + "/Scripts/common.js"));
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/Task/Create").Include("~/Applications/" + RouteRegistration.Area + "/Scripts/create.js"));
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/Task/Calendar").Include("~/Applications/" + RouteRegistration.Area + "/Scripts/weekdayselector.js", "~/Applications/" + RouteRegistration.Area + "/Scripts/calendarlist.js"));
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/Task/List").Include("~/Applications/" + RouteRegistration.Area + "/Scripts/list.js"));
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/Task/Mobile").Include("~/Applications/" + RouteRegistration.Area + "/Scripts/mobile.js"));
        }
    }
}
