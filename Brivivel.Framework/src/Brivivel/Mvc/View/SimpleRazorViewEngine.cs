using System.Web.Mvc;

namespace Brivivel.Mvc.View
{
    /// <summary>
    /// The site's only view engine: Razor (.cshtml) views under ~/Views for the site's own
    /// controllers and under ~/Applications/{area}/Views for a module's area, each with its Shared
    /// folder; an area's view not found there is looked for in ~/Views as well.
    /// </summary>
    public class SimpleRazorViewEngine : RazorViewEngine
    {
        public SimpleRazorViewEngine()
        {
            string[] areaLocations = new[]
            {
                "~/Applications/{2}/Views/{1}/{0}.cshtml",
                "~/Applications/{2}/Views/Shared/{0}.cshtml"
            };
            string[] locations = new[]
            {
                "~/Views/{1}/{0}.cshtml",
                "~/Views/Shared/{0}.cshtml"
            };

            AreaViewLocationFormats = areaLocations;
            AreaMasterLocationFormats = areaLocations;
            AreaPartialViewLocationFormats = areaLocations;
            ViewLocationFormats = locations;
            MasterLocationFormats = locations;
            PartialViewLocationFormats = locations;
            FileExtensions = new[] { "cshtml" };
        }
    }
}
