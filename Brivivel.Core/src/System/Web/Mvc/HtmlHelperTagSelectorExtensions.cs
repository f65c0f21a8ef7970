/*
 * Renders the TagSelector editor template with a comma-joined list of preselected tag names. One
 * overload looks those names up from the tag references of an existing object, and the other takes
 * them directly.
 */
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.Tags;
using Brivivel.Core.Components.Wikies;
using Brivivel.Core.Security.Authorize;
using Brivivel.Environment;
using Brivivel.Mvc;
using Brivivel.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Mvc.Html;
using System.Web.Routing;
using Brivivel.Core.Components.Users;

namespace System.Web.Mvc
{
    public static class HtmlHelperTagSelectorExtensions
    {
        public static MvcHtmlString TagSelector(this HtmlHelper htmlHelper, string name, string referenceTenantTypeId = null, long? referenceId = null, int topNumber=0, int width=280)
        {
            IEnumerable<string> selectedTagNames = new List<string>();

            var tagService = DIContainer.Resolve<TagService>();
            // A missing or non-positive referenceId keeps the empty list, so no lookup is made and
            // no tags are preselected.
            if (referenceId.HasValue && referenceId.Value > 0)
            {
                var tagRefs = tagService.GetTagReferences(referenceId.Value, referenceTenantTypeId);
                selectedTagNames = tagRefs.Select(n => { return n.TagName; });
            }

            return TagSelector(htmlHelper, name, selectedTagNames, topNumber, width);
        }

        public static MvcHtmlString TagSelector(this HtmlHelper htmlHelper, string name, IEnumerable<string> selectedTagNames, int topNumber = 0, int width = 280)
        {
            return htmlHelper.EditorForModel("TagSelector", new
            {
                inputName = name,
                selectedTagNames = string.Join(",", selectedTagNames),
                topNumber,
                width
            });
        }
    } 
}
