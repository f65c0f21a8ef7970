using System.Web.Mvc;

namespace Brivivel.Mvc.Filters
{
    /// <summary>
    /// Global filter on what an action gives back: a view asked for by script (an ajax request)
    /// or by another view (a child action) is written as a partial view, without the layout.
    /// </summary>
    public class OutputResultFilter : ActionFilterAttribute
    {
        public override void OnActionExecuted(ActionExecutedContext filterContext)
        {
            ViewResult viewResult = filterContext.Result as ViewResult;
            if (viewResult == null)
            {
                return;
            }

            if (filterContext.IsChildAction || filterContext.HttpContext.Request.IsAjaxRequest())
            {
                filterContext.Result = new PartialViewResult
                {
                    ViewName = viewResult.ViewName,
                    ViewData = viewResult.ViewData,
                    TempData = viewResult.TempData,
                    ViewEngineCollection = viewResult.ViewEngineCollection
                };
            }
        }
    }
}
