using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Web.Http.Description;

namespace Brivivel.OpenApi.Models
{
    /// <summary>
    /// One API of the help page: its description and the request samples of its body.
    /// </summary>
    public class HelpPageApiModel
    {
        public HelpPageApiModel()
        {
            SampleRequests = new Dictionary<MediaTypeHeaderValue, object>();
        }

        public ApiDescription ApiDescription { get; set; }

        public IDictionary<MediaTypeHeaderValue, object> SampleRequests { get; private set; }
    }
}
