/*
 * Registers the help-page area. HelpPageConfig first applies its settings to the global Web API
 * configuration. Help/{action}/{apiId} is then mapped to the Help controller, with Index as the
 * default action and apiId optional.
 */
using System.Web.Http;
using System.Web.Mvc;

namespace Brivivel.OpenApi
{
    /// <summary>
    /// The API help page (HelpController) and its documentation settings (HelpPageConfig).
    /// </summary>
    public class RouteRegistration : AreaRegistration
    {
        public static readonly string Area = "Brivivel.OpenApi";

        public override string AreaName => Area;

        public override void RegisterArea(AreaRegistrationContext context)
        {
            HelpPageConfig.Register(GlobalConfiguration.Configuration);
            context.MapRoute("Brivivel.OpenApi.Help", "Help/{action}/{apiId}", new { controller = "Help", action = "Index", apiId = UrlParameter.Optional });
        }
    }
}
