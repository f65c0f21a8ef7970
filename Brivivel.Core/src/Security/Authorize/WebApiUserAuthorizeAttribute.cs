/*
 * Web API filter that admits any request with a current user and otherwise throws an
 * HttpResponseException carrying 401 Unauthorized and a WWW-Authenticate: Basic header. Roles and
 * user names set on the attribute are not checked.
 */
using System.Web.Http;
using System.Net;
using System.Net.Http;
using System.Web.Http.Controllers;

namespace Brivivel.Core.Security.Authorize
{
    public class WebApiUserAuthorizeAttribute : AuthorizeAttribute
    {
        public override void OnAuthorization(HttpActionContext actionContext)
        {
            var currentUser = Components.Users.UserContext.CurrentUser;

            if (currentUser == null)
            {
                this.HandleUnauthorizedRequest(actionContext);
            }
        }

        protected override void HandleUnauthorizedRequest(HttpActionContext actionContext)
        {
            throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.Unauthorized) { Headers = { { "WWW-Authenticate", "Basic" } } });
        }
    }
}
