/*
 * Registers three script bundles for the report area's create, list and detail pages. Each bundle
 * holds one script whose path is built from RouteRegistration.Area, so renaming the area moves
 * every script path while the bundle paths stay fixed.
 */
using System.Collections.Generic;
using System.Web.Optimization;
using Brivivel.UI;
namespace Brivivel.Task
{
    public class BundleRegister : IBundleRegister
    {
        #region IBundleRegister Members
        public void Register(BundleCollection bundles)
        {
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/Report/Create").Include("~/Applications/" + Brivivel.Report.RouteRegistration.Area + "/Scripts/create.js"));
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/Report/List").Include("~/Applications/" + Brivivel.Report.RouteRegistration.Area + "/Scripts/list.js"));
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/Report/Detail").Include("~/Applications/" + Brivivel.Report.RouteRegistration.Area + "/Scripts/detail.js"));
        }
        #endregion
    }
}
