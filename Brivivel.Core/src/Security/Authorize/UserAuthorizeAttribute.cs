/*
 * MVC authorization filter that lets any request with a current user through and otherwise chooses
 * a response by request kind. For anonymous callers, a non-child POST gets a JSON hint if it is
 * AJAX and a login redirect if not. Child actions get an empty result. Other AJAX requests get a
 * JSON hint when their content type is JSON, or else a login redirect with its first flag set.
 * Plain requests get a login redirect. A second branch builds "no permission" responses in the
 * same pattern, as JSON errors or redirects to a system message page.
 */
using System;
using System.Web.Mvc;
using Brivivel.Core.Components.SiteSetting;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Permissions;
namespace Brivivel.Core.Security.Authorize
{
    /// <summary>
    /// Can be placed on controllers or actions, more than once, and is inherited by subclasses.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class UserAuthorizeAttribute : FilterAttribute, IAuthorizationFilter
    { 
        public ISettingsManager<SiteSettings> siteSettingsManager { get; set; }

        public UserService userService { get; set; }

        public PermissionService permissionService { get; set; }

        public void OnAuthorization(AuthorizationContext filterContext)
        {
            var isAuthenticated = false;
            var isAuthorized = false;

            // Being signed in is the only test applied: a non-null current user sets both flags.
            var user = UserContext.CurrentUser;
            if (user != null)
            {
                isAuthenticated = true;
                isAuthorized = true;
            }

            // Returning without setting filterContext.Result lets the action run.
            if (isAuthorized)
            {
                return;
            }

            if (!isAuthenticated)
            {
                // POST is tested before the AJAX checks; child actions fall through to the empty result.
                // An anonymous post to a non-child action gets the login redirect or a JSON hint.
                if (filterContext.RequestContext.HttpContext.Request.HttpMethod.Equals("post",StringComparison.OrdinalIgnoreCase) && !filterContext.IsChildAction)
                {
                    if (filterContext.RequestContext.HttpContext.Request.IsAjaxRequest())
                    {
                        // The anonymous branch uses the Hint message type, while the permission
                        // branch uses Error.
                        filterContext.Result = new JsonResult
                            {
                                Data = new SystemMessageData(SystemMessageType.Hint, "您必须登录系统，才能继续操作！")
                            };
                    }
                    else
                    {

                        filterContext.Result = new RedirectResult(SiteUrls.Instance()
                                                                          .Login(false, true, null, null));
                    }
                    
                    return;
                }
                // Child actions render inside a parent view, so an empty result leaves that slot
                // blank instead of redirecting the whole page.
                if (filterContext.IsChildAction)
                {
                    filterContext.Result = new EmptyResult();
                    return;
                }

                // Only non-POST requests and child actions reach this point, and child actions
                // have already returned above.
                if (filterContext.RequestContext.HttpContext.Request.IsAjaxRequest())
                {
                    // The content type decides the form: a JSON request gets a message its script
                    // can read, and anything else gets a redirect.
                    if (filterContext.RequestContext.HttpContext.Request.ContentType.StartsWith("application/json", StringComparison.OrdinalIgnoreCase))
                    {
                        filterContext.Result = new JsonResult
                        {
                            Data = new SystemMessageData(SystemMessageType.Hint, "您必须登录系统，才能继续操作")
                        };
                    }
                    else
                    {
                        // The first Login argument is true only on this AJAX path, so it marks the
                        // request kind for SiteUrls.Login.
                        filterContext.Result =
                            new RedirectResult(
                                SiteUrls.Instance().Login(true, true, null, null));
                    }
                }
                else
                {
                    filterContext.Result =
                        new RedirectResult(
                            SiteUrls.Instance().Login(false, true, null, null));
                }
            }
            else
            {

                // Unlike the anonymous branch, this POST check does not exclude child actions, so
                // a child POST gets a JSON error or a redirect rather than an empty result.
                if (filterContext.RequestContext.HttpContext.Request.HttpMethod.Equals("post", StringComparison.OrdinalIgnoreCase))
                {
                    if (filterContext.RequestContext.HttpContext.Request.IsAjaxRequest())
                    {
                        filterContext.Result = new JsonResult
                            {
                                Data = new SystemMessageData(SystemMessageType.Error, "无权操作")
                            };
                    }
                    else
                    {
                        // The controller's TempData is passed along with the message; TempData is
                        // the MVC store that persists across one redirect.
                        filterContext.Result = new RedirectResult(SiteUrls.Instance().SystemMessage(
                            filterContext.Controller.TempData,
                            new SystemMessage
                                {
                                    Title = "无权操作",
                                    Body = "你没有被授权查看该内容，请与管理员联系。",
                                    SystemMessageType = SystemMessageType.Error
                                },
                            false));
                    }
                    return;

                }
                if (filterContext.IsChildAction)
                {
                    filterContext.Result = new EmptyResult();
                    return;
                }

                if (filterContext.RequestContext.HttpContext.Request.IsAjaxRequest())
                {
	                if (filterContext.RequestContext.HttpContext.Request.ContentType.StartsWith("application/json", StringComparison.OrdinalIgnoreCase))
	                {
		                filterContext.Result = new JsonResult
			                {
				                Data = new SystemMessageData(SystemMessageType.Error, "无权操作")
			                };
	                }
	                else
	                {
		                // The last SystemMessage argument is true only on this AJAX path; the POST
		                // and plain paths pass false.
		                filterContext.Result = new RedirectResult(
			                SiteUrls.Instance().SystemMessage(
				                filterContext.Controller.TempData,
				                new SystemMessage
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
                        SiteUrls.Instance().SystemMessage(
                            filterContext.Controller.TempData,
                            new SystemMessage
                                {
                                    Title = "无权操作",
                                    Body = "你没有被授权查看该内容，请与管理员联系。",
                                    SystemMessageType = SystemMessageType.Error
                                },false));
                }
            }
        }
    }
}
