/*
 * Renders a knowledge item's icon as an empty <i> element whose classes combine a size family with
 * the name from knowledge.IconName(); the small and big helpers differ only in the mini or big
 * class prefix.
 */
using System.Web;
using System.Web.Mvc;
using Brivivel.Core.Components.KnowledgeManagement.Models;

namespace System.Web.Mvc
{
    public static class HtmlHelperKnowledgeIconExtensions
    {
        public static MvcHtmlString KnowledgeIconSmall(this HtmlHelper htmlHelper, Knowledge knowledge)
        {
            var iconName = knowledge.IconName();
            var html = string.Format("<i class=\"files-icon-mini files-mini-{0}\"></i>", iconName);

            return MvcHtmlString.Create(html);
        }

        public static MvcHtmlString KnowledgeIconBig(this HtmlHelper htmlHelper, Knowledge knowledge)
        {
            var iconName = knowledge.IconName();
            var html = string.Format("<i class=\"files-icon-big files-big-{0}\"></i>", iconName);

            return MvcHtmlString.Create(html);
        }
    }
}
