/*
 * Registers a style bundle and a script bundle for jOrgChart, both read from this area's Scripts
 * folder under RouteRegistration.Area. The stylesheet goes through CssRewriteUrlTransform so its
 * relative URLs still resolve once served from the bundle path.
 */
using Brivivel.UI;
using System.Web.Optimization;

namespace Brivivel.Organization
{
    public class BundleRegister : IBundleRegister
    {
        public void Register(BundleCollection bundles)
        {
            bundles.Add(new StyleBundle("~/Bundle/Styles/jOrgChart").Include(
                "~/Applications/" + RouteRegistration.Area + "/Scripts/jOrgChart/jquery.jOrgChart.css",
                new CssRewriteUrlTransform()));

            bundles.Add(new ScriptBundle("~/Bundle/Scripts/jOrgChart").Include(
                 "~/Applications/" + RouteRegistration.Area + "/Scripts/jOrgChart/jquery.jOrgChart.js"));
        }
    }
}
