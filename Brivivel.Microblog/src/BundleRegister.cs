/*
 * Registers a script bundle for the microblog area, pointing its virtual path at Microblog.js
 * inside the area's folder.
 */
using Brivivel.UI;
using System.Web.Optimization;

namespace Brivivel.Microblog
{
    public class BundleRegister : IBundleRegister
    {
        public void Register(BundleCollection bundles)
        {
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/Microblog").Include(
                "~/Applications/" + RouteRegistration.Area + "/Scripts/Microblog.js"
            ));
        }
    }
}
