using System;
using System.Web.Mvc;

namespace Brivivel.Mvc.Page
{
    /// <summary>
    /// Gives the pages of a controller or action a title: before the action runs it sets the
    /// request's <see cref="PageManager.Title"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class PageTitleAttribute : ActionFilterAttribute
    {
        public PageTitleAttribute(string title)
        {
            Title = title;
        }

        public string Title { get; private set; }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            PageManager pageManager = DependencyResolver.Current.GetService<PageManager>();
            if (pageManager != null)
            {
                pageManager.Title = Title;
            }
        }
    }
}
