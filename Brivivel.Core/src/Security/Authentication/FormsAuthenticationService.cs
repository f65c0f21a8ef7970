/*
 * Signs users in and out with the forms-authentication cookie and finds the current request's
 * user, caching it on this instance after the first lookup.
 */
using System.Web;
using System.Web.Security;
using Brivivel.Core.Components.Users;

namespace Brivivel.Core.Security.Authentication
{
    public class FormsAuthenticationService : IAuthenticationService
    {
        private User _signedInUser;

        public UserService userService { get; set; }

        public void SignIn(User user, bool rememberPassword)
        {
            FormsAuthentication.SetAuthCookie(user.UserName, rememberPassword);
        }

        public void SignOut()
        {
            FormsAuthentication.SignOut();
        }

        public User GetAuthenticatedUser()
        {
            // Once cached, the user is returned without checking the request again.
            if (_signedInUser != null)
            {
                return _signedInUser;
            }

            var httpContext = HttpContext.Current;
            // Returns no user when there is no HTTP context, when the request is unauthenticated,
            // or when the identity is not a forms identity.
            if (httpContext == null || (!httpContext.Request.IsAuthenticated || !(httpContext.User.Identity is FormsIdentity)))
            {
                return null;
            }

            _signedInUser = userService.GetUser(httpContext.User.Identity.Name);
            return _signedInUser;
        }
    }

}
