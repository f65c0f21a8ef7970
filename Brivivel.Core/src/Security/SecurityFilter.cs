using System.Web.Mvc;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Security.Authentication;
using Brivivel.Environment;

namespace Brivivel.Core.Security
{
    /// <summary>
    /// Global action filter: a signed-in user whose account has been banned since signing in is
    /// signed out before any action runs, and sent to the login page.
    /// </summary>
    public class SecurityFilter : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (filterContext.IsChildAction)
            {
                return;
            }

            User user = UserContext.CurrentUser;
            if (user == null || !user.IsBanned)
            {
                return;
            }

            DIContainer.ResolvePerHttpRequest<IAuthenticationService>().SignOut();
            if (filterContext.HttpContext.Request.IsAjaxRequest())
            {
                filterContext.Result = new JsonResult
                {
                    Data = new SystemMessageData(SystemMessageType.Error, "该帐号已经被封禁"),
                    JsonRequestBehavior = JsonRequestBehavior.AllowGet
                };
            }
            else
            {
                filterContext.Result = new RedirectResult(SiteUrls.Instance().Login(false, false, null, null));
            }
        }
    }
}
