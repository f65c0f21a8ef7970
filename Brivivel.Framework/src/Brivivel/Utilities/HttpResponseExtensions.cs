using System.Net;
using System.Web;

namespace Brivivel.Utilities
{
    /// <summary>
    /// Marks a response as failed, so that the script that asked for it takes the error branch,
    /// while the body (a JSON message) still reaches it.
    /// </summary>
    public static class HttpResponseExtensions
    {
        public static void SetStatusCodeForError(this HttpResponseBase response)
        {
            // 400, not 500: the site turns a 500 into a redirect to its message page at the end
            // of the request, which would replace the body.
            response.StatusCode = (int)HttpStatusCode.BadRequest;
            response.TrySkipIisCustomErrors = true;
        }
    }
}
