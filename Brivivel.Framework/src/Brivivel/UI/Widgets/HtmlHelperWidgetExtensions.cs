using System.Text;
using System.Web.Mvc;
using System.Web.Mvc.Html;
using System.Web.Routing;

namespace Brivivel.UI.Widgets
{
    /// <summary>
    /// Renders widgets in a view by their names.
    /// </summary>
    public static class HtmlHelperWidgetExtensions
    {
        /// <summary>
        /// Runs the action of each widget of the name, with the route values, and gives their
        /// output; nothing when no widget has the name.
        /// </summary>
        public static MvcHtmlString Widget(this HtmlHelper htmlHelper, string widgetName, object routeValues = null)
        {
            WidgetManager widgetManager = DependencyResolver.Current.GetService<WidgetManager>();
            StringBuilder html = new StringBuilder();
            foreach (Widget widget in widgetManager.GetWidgets(widgetName))
            {
                RouteValueDictionary values = new RouteValueDictionary(routeValues);
                values["area"] = widget.AreaName;
                html.Append(htmlHelper.Action(widget.ActionName, widget.ControllerName, values).ToHtmlString());
            }

            return MvcHtmlString.Create(html.ToString());
        }
    }
}
