/*
 * Builds a value provider over the current request's cookies, so action parameters bind to cookie
 * values by name, parsed in the invariant culture.
 */
using System.Collections.Specialized;
using System.Globalization;
using System.Web;
using System.Web.Mvc;

namespace Brivivel.Mvc.ModelBinder
{
    /// <summary>
    /// Lets actions take the request's cookies as parameters, by the cookies' names.
    /// </summary>
    public class CookieValueProviderFactory : ValueProviderFactory
    {
        public override IValueProvider GetValueProvider(ControllerContext controllerContext)
        {
            HttpCookieCollection cookies = controllerContext.HttpContext.Request.Cookies;
            NameValueCollection values = new NameValueCollection();
            // A request can carry several cookies with the same name; only the first value is
            // kept, so a parameter gets one value and not a joined list.
            foreach (string name in cookies.AllKeys)
            {
                if (name != null && values[name] == null)
                {
                    values.Add(name, cookies[name].Value);
                }
            }

            return new NameValueCollectionValueProvider(values, CultureInfo.InvariantCulture);
        }
    }
}
