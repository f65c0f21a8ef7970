/*
 * Renders the ShowAlert display template, passing the content, the alert type and an optional
 * extra class as additional view data.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Mvc.Html;

namespace System.Web.Mvc
{
    public static class HtmlHelperShowAlertExtensions
    {
        public static MvcHtmlString ShowAlert(this HtmlHelper htmlHelper, string content, AlertType type, string className=null)
        {   
            return htmlHelper.DisplayForModel("ShowAlert", new { content, type, className });
        }
    }
}
