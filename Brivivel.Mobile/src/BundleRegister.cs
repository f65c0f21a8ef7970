/*
 * Registers two script bundles for the mobile area, ~/Bundle/Scripts/Mobile/Demo and
 * ~/Bundle/Scripts/Mobile/Work, and builds every file path from RouteRegistration.Area.
 */
using Brivivel.UI;
using System.Web.Optimization;

namespace Brivivel.Mobile
{
    public class BundleRegister : IBundleRegister
    {    
        public void Register(BundleCollection bundles)
        {
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/Mobile/Demo")
                .Include("~/Applications/" + RouteRegistration.Area + "/Scripts/Demo.js"));

            // With Area set to Brivivel.Mobile, the first entry resolves to
            // ~/Applications/Brivivel.Mobile/Scripts/dataProcessor.js, so renaming the area moves
            // every path.
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/Mobile/Work")
                .Include(
                "~/Applications/" + RouteRegistration.Area + "/Scripts/dataProcessor.js",
                "~/Applications/" + RouteRegistration.Area + "/Scripts/DataServices.js",
                "~/Applications/" + RouteRegistration.Area + "/Scripts/Work/app.js",
                "~/Applications/" + RouteRegistration.Area + "/Scripts/Work/controller.js",
                "~/Applications/" + RouteRegistration.Area + "/Scripts/Work/template.js"
                ));
        }
    }
}
