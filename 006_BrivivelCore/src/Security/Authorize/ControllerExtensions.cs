using System.Web.Mvc;

namespace Brivivel.Core.Security.Authorize
{
    /// <summary>
    /// What a controller answers when the current user may not do what was asked: a JSON error
    /// to a script, otherwise the system message page saying so.
    /// </summary>
    public static class ControllerExtensions
    {
        public static ActionResult NoPermissionResult(this Controller controller)
        {
            if (controller.Request.IsAjaxRequest())
            {
                return new JsonResult
                {
                    Data = new SystemMessageData(SystemMessageType.Error, "无权操作"),
                    JsonRequestBehavior = JsonRequestBehavior.AllowGet
                };
            }

            return new RedirectResult(SiteUrls.Instance().SystemMessage(
                controller.TempData,
                new SystemMessage
                {
                    Title = "无权操作",
                    Body = "你没有被授权查看该内容，请与管理员联系。",
                    SystemMessageType = SystemMessageType.Error
                },
                false));
        }
    }
}
