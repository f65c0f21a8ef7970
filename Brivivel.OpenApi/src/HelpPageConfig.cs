using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Web.Http;
using Brivivel.OpenApi.Extensions;
using Brivivel.OpenApi.Providers;
using System.Web;

namespace Brivivel.OpenApi
{
    public static class HelpPageConfig
    {
        /// <summary>
        /// Needs HttpContext.Current, because MapPath resolves the XML documentation file under
        /// App_Data. The sample settings only change the help page examples for string and
        /// IEnumerable&lt;string&gt;.
        /// </summary>
        public static void Register(HttpConfiguration config)
        {
            // Use the documentation from the XML documentation file.
            config.SetDocumentationProvider(new XmlDocumentationProvider(HttpContext.Current.Server.MapPath("~/App_Data/OpenApiDocument.xml")));

            // Use "sample string" as the sample for all actions that have string as the body parameter or return type.
            // Also, the string arrays will be used for IEnumerable<string>.
            config.SetSampleObjects(new Dictionary<System.Type, object>
            {
                {typeof(string), "sample string"},
                {typeof(IEnumerable<string>), new string[]{"sample 1", "sample 2"}}
            });

            // Use a form-urlencoded sample for IEnumerable<string>.
            config.SetSampleForType("[0]=foo&[1]=bar", new MediaTypeHeaderValue("application/x-www-form-urlencoded"), typeof(IEnumerable<string>));
        }
    }
}
