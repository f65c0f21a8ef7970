using System.Web.Mvc;

namespace Brivivel.Core.Security.Authorize
{
    /// <summary>
    /// What a controller answers when the current user may not do what was asked, in the kind of
    /// result that the action returns (the callers cast it to that kind): the system message as a
    /// partial to an action that answers a partial, a JSON error to a script or to an action that
    /// answers JSON, otherwise the system message page saying so.
    /// </summary>
    public static class ControllerExtensions
    {
        public static ActionResult NoPermissionResult(this Controller controller)
        {
            var message = new SystemMessage
            {
                Title = "无权操作",
                Body = "你没有被授权查看该内容，请与管理员联系。",
                SystemMessageType = SystemMessageType.Error
            };
            // The running action: the method that MVC's selectors ([HttpPost], [HttpGet], ...)
            // choose for this request among the overloads of that name.
            string actionName = (string)controller.RouteData.Values["action"];
            var action = new ReflectedControllerDescriptor(controller.GetType()).FindAction(controller.ControllerContext, actionName) as ReflectedActionDescriptor;
            var returnType = action == null ? null : action.MethodInfo.ReturnType;

            if (returnType == typeof(PartialViewResult))
            {
                return new PartialViewResult { ViewName = "_SystemMessage", ViewData = new ViewDataDictionary(message) };
            }
            if (controller.Request.IsAjaxRequest() || returnType == typeof(JsonResult))
            {
                return new JsonResult
                {
                    Data = new SystemMessageData(SystemMessageType.Error, "无权操作"),
                    JsonRequestBehavior = JsonRequestBehavior.AllowGet
                };
            }

            return new RedirectResult(SiteUrls.Instance().SystemMessage(controller.TempData, message, false));
        }
    }
}
