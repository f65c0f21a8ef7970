using System.Web.Http;

namespace Brivivel.Web
{
    /// <summary>
    /// Web API routes: the controllers' own attribute routes, then "api/{controller}/{id}".
    /// </summary>
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            config.MapHttpAttributeRoutes();

            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );
        }
    }
}
