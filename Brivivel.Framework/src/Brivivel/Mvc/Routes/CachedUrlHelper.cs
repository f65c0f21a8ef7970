using System.Collections.Concurrent;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Brivivel.Mvc.Routes
{
    /// <summary>
    /// Makes the URL of an action from the site's routes, without a view's UrlHelper; the URLs of
    /// actions without route values are made once and kept.
    /// </summary>
    public static class CachedUrlHelper
    {
        private static readonly ConcurrentDictionary<string, string> cache = new ConcurrentDictionary<string, string>();

        public static string Action(string actionName, string controllerName)
        {
            return Action(actionName, controllerName, string.Empty, null);
        }

        public static string Action(string actionName, string controllerName, RouteValueDictionary routeValues)
        {
            return Action(actionName, controllerName, string.Empty, routeValues);
        }

        public static string Action(string actionName, string controllerName, string areaName)
        {
            return Action(actionName, controllerName, areaName, null);
        }

        /// <summary>
        /// The URL of the action of the area (string.Empty for the site's own controllers), with
        /// the route values in its path or query string.
        /// </summary>
        public static string Action(string actionName, string controllerName, string areaName, RouteValueDictionary routeValues)
        {
            areaName = areaName ?? string.Empty;
            if (routeValues == null || routeValues.Count == 0)
            {
                string key = areaName + "/" + controllerName + "/" + actionName;
                return cache.GetOrAdd(key, k => GenerateUrl(actionName, controllerName, areaName, null));
            }

            return GenerateUrl(actionName, controllerName, areaName, routeValues);
        }

        private static string GenerateUrl(string actionName, string controllerName, string areaName, RouteValueDictionary routeValues)
        {
            RouteValueDictionary values = new RouteValueDictionary(routeValues ?? new RouteValueDictionary());
            values["area"] = areaName;
            // Outside a request (a background task) a context of the site's root stands in.
            HttpContext context = HttpContext.Current ?? new HttpContext(new HttpRequest(string.Empty, "http://localhost/", string.Empty), new HttpResponse(new StringWriter()));
            RequestContext requestContext = new RequestContext(new HttpContextWrapper(context), new RouteData());
            return UrlHelper.GenerateUrl(null, actionName, controllerName, values, RouteTable.Routes, requestContext, false);
        }
    }
}
