/*
 * An MVC authorization filter that lets a request through only when LicenseManager accepts the
 * organization's current team member count. userService and orgService are dereferenced directly,
 * so both must be assigned before OnAuthorization runs. A refused request is answered by how it
 * arrived: Ajax POST gets JSON, Ajax GET gets plain content, and non-Ajax requests are redirected
 * to the system message page.
 */
using System;
using System.Web.Mvc;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;
using Brivivel.License;

namespace Brivivel.Core.Security.License {
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class UserCountConstraintAttribute : FilterAttribute, IAuthorizationFilter {
        public UserService userService { get; set; }
        public OrganizationService orgService { get; set; }

        private string constraintKey = String.Empty;

        public void OnAuthorization(AuthorizationContext filterContext) {
            // The count covers the organization returned by GetCompanyId and also fills the
            // refusal messages below.
            int teamMemberCount = userService.GetTeamMemberCount(orgService.GetCompanyId(), TenantTypeIds.Instance().Organization());

            if (LicenseManager.Instance.ValidateUserCount(teamMemberCount)) {
                return;
            }
            // Ajax requests with methods other than POST or GET leave Result unset, and the action
            // proceeds.
            if (filterContext.RequestContext.HttpContext.Request.IsAjaxRequest()) {
                if (filterContext.RequestContext.HttpContext.Request.HttpMethod.Equals("post",StringComparison.OrdinalIgnoreCase)) {
                    filterContext.Result = new JsonResult {
                        Data = new SystemMessageData(SystemMessageType.Hint, "该版本允许的最大用户数为【" + teamMemberCount + "】，请联系开发厂商购买授权。")
                    };
                }
                if (filterContext.RequestContext.HttpContext.Request.HttpMethod.Equals("get",StringComparison.OrdinalIgnoreCase)) {
                    filterContext.Result = new ContentResult 
                    {
                        Content = "该版本允许的最大用户数为【" + teamMemberCount + "】，请联系开发厂商购买授权。"
                    };
                }
            } else {
                filterContext.Result = new RedirectResult(SiteUrls.Instance().SystemMessage(filterContext.Controller.TempData, new SystemMessage() {
                    Title = "用户数达到上限",
                    Body = "该版本允许的最大用户数为【" + teamMemberCount + "】。",
                    SystemMessageType = SystemMessageType.Hint
                }));
            }
        }
    }
}
