/*
 * Decides whether a control-panel request may go on. It passes only when a user is signed in, the
 * admin-login cookie decrypts to exactly that user's name, and permissionService reports the user
 * as an administrator. In every other case it sets filterContext.Result so MVC skips the action,
 * and picks the response from the request's shape: POST or not, child action, AJAX, and JSON
 * content type. Requests without a matching admin cookie are pointed at the login page. Users who
 * are admin-signed-in but lack administrator rights get a "no permission" message instead.
 */
using System;
using System.Web;
using System.Web.Mvc;
using Brivivel.Core;
using Brivivel.Core.Components.SiteSetting;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Permissions;

namespace Brivivel.ControlPanel
{
    /// <summary>
    /// 标记登录管理后台操作必须拥有管理员权限
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class AdminAuthorizeAttribute : FilterAttribute, IAuthorizationFilter
    {
        public ISettingsManager<SiteSettings> siteSettingsManager
        {
            get;
            set;
        }

        public UserService userService
        {
            get;
            set;
        }

        public PermissionService permissionService
        {
            get;
            set;
        }

        /// <summary>
        /// Leaving Result null is what lets the action run; each failing branch below assigns
        /// exactly one result.
        /// </summary>
        public void OnAuthorization(AuthorizationContext filterContext)
        {
            // The flags are nested: isAdministrator can only become true after isAdminLogin does.
            // The branches below therefore cover three states: not admin-logged-in,
            // admin-logged-in without rights, and administrator.
            bool isAdminLogin = false; 
            bool isAdministrator = false;

            User user = UserContext.CurrentUser;
            if (user != null)
            {
                // The admin cookie is separate from the normal sign-in, so a front-end session
                // without it counts as not logged into the control panel.
                HttpCookie cookie = filterContext.HttpContext.Request.Cookies[UserContext.COOKIE_ADMINUSER_TOKEN];
                if (cookie != null)
                {
                    string username = string.Empty;
                    username = Brivivel.Core.Security.TokenEncryptor.DecryptTokenForAdminLogin(cookie.Value);

                    // Plain string equality, so the match is case-sensitive. A cookie issued for
                    // another account leaves isAdminLogin false, and the user is treated as not
                    // admin-logged-in.
                    isAdminLogin = username == user.UserName;
                    if (isAdminLogin)
                    {
                        // The permission lookup runs only after a matching admin login, so
                        // permissionService is touched on this path alone.
                        isAdministrator = permissionService.IsAdministrator(user.UserId);
                    }
                }
            }

            if (!isAdministrator)
            {
                if (!isAdminLogin)
                {
                    // The method check ignores case, so both "POST" and "post" take this branch.
                    if (filterContext.RequestContext.HttpContext.Request.HttpMethod.Equals("post", StringComparison.OrdinalIgnoreCase))
                    {
                        if (filterContext.RequestContext.HttpContext.Request.IsAjaxRequest())
                        {
                            filterContext.Result = new JsonResult { Data = new SystemMessageData(SystemMessageType.Hint, "您必须先以管理员身份登录后台，才能继续操作！") };
                        }
                        else
                        {
                            filterContext.Result = new RedirectResult("/ControlPanel/Login");
                        }
                    }
                    else
                    {
                        // A child action renders inside another view, so it gets empty output
                        // rather than a redirect of the whole page.
                        if (filterContext.IsChildAction)
                        {
                            filterContext.Result = new EmptyResult();
                        }
                        else if (filterContext.RequestContext.HttpContext.Request.IsAjaxRequest())
                        {
                            // Only AJAX requests whose Content-Type begins with application/json
                            // get a JSON hint. Other AJAX GETs are redirected to the _Login route
                            // rather than the full Login page.
                            if (filterContext.RequestContext.HttpContext.Request.ContentType.StartsWith("application/json", StringComparison.OrdinalIgnoreCase))
                            {
                                filterContext.Result = new JsonResult { Data = new SystemMessageData(SystemMessageType.Hint, "您必须先以管理员身份登录后台，才能继续操作") };
                            }
                            else
                            {
                                filterContext.Result = new RedirectResult("/ControlPanel/_Login");
                            }
                        }
                        else
                        {
                            filterContext.Result = new RedirectResult("/ControlPanel/Login");
                        }
                    }
                }
                else
                {
                    // Here the admin login matched but the user is not an administrator, so the
                    // responses report missing rights instead of asking the user to log in.
                    if (filterContext.RequestContext.HttpContext.Request.HttpMethod.Equals("post", StringComparison.OrdinalIgnoreCase))
                    {
                        if (filterContext.RequestContext.HttpContext.Request.IsAjaxRequest())
                        {
                            filterContext.Result = new JsonResult { Data = new SystemMessageData(SystemMessageType.Error, "无权操作") };
                        }
                        else
                        {
                            // The message is stored through the controller's TempData, and the
                            // browser is redirected to the system-message URL that SiteUrls builds
                            // from it.
                            filterContext.Result = new RedirectResult(
                                SiteUrls.Instance().SystemMessage(filterContext.Controller.TempData, new SystemMessage
                                {
                                    Title = "无权操作",
                                    Body = "你没有被授权查看该内容，请与管理员联系。",
                                    SystemMessageType = SystemMessageType.Error
                                }, false));
                        }
                    }
                    else
                    {
                        if (filterContext.IsChildAction)
                        {
                            filterContext.Result = new EmptyResult();
                        }
                        else
                        {
                            if (filterContext.RequestContext.HttpContext.Request.IsAjaxRequest())
                            {
                                if (filterContext.RequestContext.HttpContext.Request.ContentType.StartsWith("application/json", StringComparison.OrdinalIgnoreCase))
                                {
                                    filterContext.Result = new JsonResult { Data = new SystemMessageData(SystemMessageType.Error, "无权操作") };
                                }
                                else
                                {
                                    // Only this branch, the non-JSON AJAX GET, passes true as the
                                    // last argument to SystemMessage; the others pass false.
                                    filterContext.Result = new RedirectResult(
                                        SiteUrls.Instance().SystemMessage(filterContext.Controller.TempData, new SystemMessage
                                        {
                                            Title = "无权操作",
                                            Body = "你没有被授权查看该内容，请与管理员联系。",
                                            SystemMessageType = SystemMessageType.Error
                                        }, true));
                                }
                            }
                            else
                            {
                                filterContext.Result = new RedirectResult(
                                    SiteUrls.Instance().SystemMessage(filterContext.Controller.TempData, new SystemMessage
                                    {
                                        Title = "无权操作",
                                        Body = "你没有被授权查看该内容，请与管理员联系。",
                                        SystemMessageType = SystemMessageType.Error
                                    }, false));
                            }

                        }
                    }
                }
            }
        }
    }
}
