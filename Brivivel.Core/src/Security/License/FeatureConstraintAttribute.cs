/*
 * An MVC authorization filter that blocks every action it marks, since OnAuthorization always sets
 * a result and a set result stops the action from running. Ajax requests receive a JSON hint
 * message; other requests are redirected to the system message page, whose address is built with
 * the controller's TempData. AllowMultiple lets one target carry several of these attributes.
 */
using System;
using System.Web.Mvc;

namespace Brivivel.Core.Security.License
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class FeatureConstraintAttribute : FilterAttribute, IAuthorizationFilter
    {
        private string constraintKey = String.Empty;

        public FeatureConstraintAttribute(string constraintKey)
        {
            this.constraintKey = constraintKey;
        }

        public void OnAuthorization(AuthorizationContext filterContext)
        {
            if (filterContext.RequestContext.HttpContext.Request.IsAjaxRequest())
            {
                filterContext.Result = new JsonResult
                {
                    Data = new SystemMessageData(SystemMessageType.Hint, "该功能需要授权，请联系开发厂商获取授权。")
                };
            }
            else
            {
                filterContext.Result = new RedirectResult(SiteUrls.Instance().SystemMessage(filterContext.Controller.TempData, new SystemMessage()
                {
                    Title = "无授权",
                    Body = "该功能需要授权，请联系开发厂商获取授权。",
                    SystemMessageType = SystemMessageType.Hint
                }));
            }
        }
    }
}
