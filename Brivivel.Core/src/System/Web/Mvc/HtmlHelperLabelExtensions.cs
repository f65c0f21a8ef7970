/*
 * Builds label tags for model properties, with a full-width colon after the text and, for required
 * fields, a span of class color-error holding an asterisk. The overloads all funnel into the
 * dictionary version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web.Routing;

namespace System.Web.Mvc
{
    public static class HtmlHelperLabelExtensions
    {

        /// <summary>
        /// Always applies the class control-label.
        /// </summary>
        public static MvcHtmlString FormLabelFor<TModel, TValue>(this HtmlHelper<TModel> html, Expression<Func<TModel, TValue>> expression)
        {
            return LabelFor(html, expression,new RouteValueDictionary(new { @class = "control-label" }));
        }


        public static MvcHtmlString LabelFor<TModel, TValue>(this HtmlHelper<TModel> html, Expression<Func<TModel, TValue>> expression, object htmlAttributes)
        {
            // new RouteValueDictionary copies the object's property names unchanged, so
            // underscores are not turned into hyphens on this path.
            return LabelFor(html, expression, new RouteValueDictionary(htmlAttributes));
        }

        public static MvcHtmlString LabelFor<TModel, TValue>(this HtmlHelper<TModel> html, Expression<Func<TModel, TValue>> expression, IDictionary<string, object> htmlAttributes)
        {
            ModelMetadata metadata = ModelMetadata.FromLambdaExpression(expression, html.ViewData);
            string htmlFieldName = ExpressionHelper.GetExpressionText(expression);
            // The text falls back from DisplayName to PropertyName to the last dotted segment of
            // the expression text, so Address.City gives City. An empty result produces no label
            // at all.
            string labelText = metadata.DisplayName ?? (metadata.PropertyName ?? htmlFieldName.Split(new char[] { '.' }).Last<string>());
            string requiredHtml = string.Empty;

            if (string.IsNullOrEmpty(labelText))
            {
                return MvcHtmlString.Empty;
            }


            if (metadata.IsRequired)
            {
                TagBuilder tempTag = new TagBuilder("span");
                tempTag.AddCssClass("color-error");
                tempTag.SetInnerText("* ");
                requiredHtml = tempTag.ToString(TagRenderMode.Normal);
            }

            TagBuilder tag = new TagBuilder("label");
            // "for" is added after the merge with Attributes.Add, so htmlAttributes must not
            // contain a for key or the duplicate key throws.
            tag.MergeAttributes(htmlAttributes);

            tag.Attributes.Add("for", html.ViewContext.ViewData.TemplateInfo.GetFullHtmlFieldId(htmlFieldName));
            // Only the label text and colon are encoded; the asterisk span goes in as markup.
            tag.InnerHtml = requiredHtml + html.Encode(labelText + "：");
            return MvcHtmlString.Create(tag.ToString(TagRenderMode.Normal));
        }
    }
}
