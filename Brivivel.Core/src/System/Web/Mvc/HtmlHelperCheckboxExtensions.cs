/*
 * Renders a bare checkbox input from a name, an optional value and a checked flag, plus extra
 * attributes from an anonymous object.
 */
using System.Web.Routing;
using System.Web.Mvc;

namespace System.Web.Mvc
{
    public static class HtmlHelperCheckboxExtensions
    {
        /// <summary>
        /// <input type="checkbox" name="name" value="value" checked="checked">
        /// </summary>
        public static MvcHtmlString SimpleCheckBox(this HtmlHelper htmlhelper, string name, object value, bool isChecked = false, object htmlAttributes = null)
        {
            TagBuilder tag = new TagBuilder("input");
            tag.MergeAttribute("type", "checkbox");
            tag.MergeAttribute("name", name);
            if (value != null)
            {
                tag.MergeAttribute("value", value.ToString());
            }

            if (isChecked)
            {
                tag.MergeAttribute("checked", "checked");
            }
            if (htmlAttributes != null)
            {
                RouteValueDictionary rd = HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes);
                // Passing false keeps the type, name, value and checked already set, so extra
                // attributes with those keys are ignored. Underscores in property names become
                // hyphens, so data_id renders as data-id.
                tag.MergeAttributes(rd, false);
            }
            return MvcHtmlString.Create(tag.ToString());
        }
    }
}
