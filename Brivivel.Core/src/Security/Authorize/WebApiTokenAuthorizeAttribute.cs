/*
 * Web API filter that accepts a request only when the Authorization header's parameter equals the
 * TokenForService app setting, and otherwise throws a 401 response with a Basic challenge.
 */
using System;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace Brivivel.Core.Security.Authorize
{
    public class WebApiTokenAuthorizeAttribute : AuthorizeAttribute
    {
        public override void OnAuthorization(HttpActionContext actionContext)
        {
            var authHeader = actionContext.Request.Headers.Authorization;
            if (authHeader != null)
            {
                if (TokenMatches(authHeader.Parameter, ConfigurationManager.AppSettings["TokenForService"]))
                {
                    IsAuthorized(actionContext);
                }
                else
                {
                    HandleUnauthorizedRequest(actionContext);
                }               
            }
            else
            {
                HandleUnauthorizedRequest(actionContext);  
            }
        }

        private static bool TokenMatches(string provided, string expected)
        {
            if (string.IsNullOrEmpty(provided) || string.IsNullOrEmpty(expected))
            {
                return false;
            }
            // A length difference alone makes diff nonzero, and the loop visits every provided
            // character without stopping early. For "abc" against "abd", diff ends as 'c' XOR 'd',
            // so the result is false.
            var diff = provided.Length ^ expected.Length;
            for (var i = 0; i < provided.Length; i++)
            {
                // The modulo keeps the index in range when provided is longer than expected.
                diff |= provided[i] ^ expected[i % expected.Length];
            }
            return diff == 0;
        }

        protected override void HandleUnauthorizedRequest(HttpActionContext actionContext)
        {
			// Throwing HttpResponseException ends the request with this response instead of
			// letting the action run.
			throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.Unauthorized)
			{
				Headers = { { "WWW-Authenticate", "Basic" } }
			});
              
        }
    }
}
