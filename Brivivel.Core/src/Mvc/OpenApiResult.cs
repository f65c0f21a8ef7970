/*
 * Response envelope of a success flag, an optional message and optional data; the constructor
 * leaves message and data null when they are omitted.
 */
namespace Brivivel.Core.Mvc
{
    public class OpenApiResult
    {
        public bool status { get; set; }
        public string message { get; set; }
        public object data { get; set; }

        public OpenApiResult(bool status, string message = null, object data = null)
        {
            this.status = status;
            this.message = message;
            this.data = data;
        }
    }
}
