/*
 * Renders the knowledge-base selector widget. It outputs a div holding an empty hidden kbId input
 * and a button. The button's data attributes carry the root base's id, parent id and names, plus
 * two SiteUrls addresses keyed by the root id and the permission key. The button label is a
 * breadcrumb of names separated by angle icons, and which names appear depends on the optional
 * type and on what Authorizer allows for each base. Without a selected id, only the root is
 * considered, and a prompt is shown when its permission check fails.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Brivivel.Core;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.Wikies;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.TenantTypes;
using Brivivel.Environment;
using System.Text.RegularExpressions;
using Brivivel.Utilities;
namespace System.Web.Mvc
{
    public static class HtmlHelperKBExtensions
    {
        /// <summary>
        /// type chooses the permission check: the wiki tenant type uses Wiki_Create, the attachment
        /// tenant type uses Attachment_Upload, and any other value, including null, accepts a base
        /// that passes either check.
        /// </summary>
        public static MvcHtmlString KBSelector(this HtmlHelper htmlHelper, string permissionItemKey, long rootKBId, long? selectedKBId = null, string type = null)
        {
            var kbService = DIContainer.Resolve<KnowledgeService>();
            KnowledgeBase rootKB = kbService.GetKB(rootKBId);
            TagBuilder divTB = new TagBuilder("div");
            divTB.Attributes["id"] = "kbSelector";

            TagBuilder kbIdTB = new TagBuilder("input");
            kbIdTB.Attributes["id"] = "kbId";
            kbIdTB.Attributes["name"] = "kbId";
            kbIdTB.Attributes["type"] = "hidden";

            TagBuilder kbSelectedTB = new TagBuilder("button");
            kbSelectedTB.AddCssClass("btn");
            kbSelectedTB.Attributes["id"] = "kbSelected";
            kbSelectedTB.Attributes["type"] = "button";
            // The data-url and data-href addresses are built from the root base, not the selected
            // one, so the lists opened from the button start at rootKBId whatever is selected.
            kbSelectedTB.Attributes["data-url"] = SiteUrls.Instance()._KBSelector(rootKB.Id, permissionItemKey);
            kbSelectedTB.Attributes["data-href"] = SiteUrls.Instance()._KBSelectorList(rootKB.Id, permissionItemKey);
            kbSelectedTB.Attributes["data-id"] = rootKB.Id.ToString();
            kbSelectedTB.Attributes["data-parent-id"] = rootKB.ParentId.ToString();
            kbSelectedTB.Attributes["data-name"] = rootKB.Name.Trim(5);
            kbSelectedTB.Attributes["data-title"] = rootKB.Name;

            TagBuilder caretTB = new TagBuilder("i");
            caretTB.AddCssClass("caret");
            TagBuilder angleTB = new TagBuilder("i");
            angleTB.AddCssClass("icon-angle-right");

            // With a selected id, the breadcrumb comes from that base's ancestor chain, and the
            // root base is used only for the button's data attributes.
            if (selectedKBId != null)
            {
                //已选所属知识库
                KnowledgeBase selectedKB = kbService.GetKB(selectedKBId.Value);
                // Ancestors are looked up for selectedKB, and the selected category's name is appended
                // after them.
                var ancentorKBs = kbService.GetAncestorKBs(selectedKB.Id);
                // Ancestors that fail the permission check are left out of the breadcrumb, but the
                // selected base's own name is appended afterwards without any check.
                string kbSelectHtml=string.Empty;
                if (ancentorKBs != null && ancentorKBs.Count()>0)
                {
                    //非顶级目录
                    foreach (var item in ancentorKBs)
                    {
                        if (type == TenantTypeIds.Instance().Wiki())
                        {
                            if (Authorizer.Instance().Wiki_Create(item))
                                kbSelectHtml += " " + angleTB.ToString() + " " + HttpUtility.HtmlEncode(item.Name.Trim(5));
                        }
                        else if (type == TenantTypeIds.Instance().Attachment())
                        {
                            if (Authorizer.Instance().Attachment_Upload(item))
                                kbSelectHtml += " " + angleTB.ToString() + " " + HttpUtility.HtmlEncode(item.Name.Trim(5));
                        }
                        else if (Authorizer.Instance().Attachment_Upload(item) || Authorizer.Instance().Wiki_Create(item))
                        {
                            kbSelectHtml += " " + angleTB.ToString() + " " + HttpUtility.HtmlEncode(item.Name.Trim(5));
                        }
                    }
                }
                kbSelectHtml += " " + angleTB.ToString() + " " + HttpUtility.HtmlEncode(selectedKB.Name.Trim(5)) + " ";
                // The pattern removes one leading separator, the space plus the first rendered <i
                // class="icon-angle-right"></i>, so the label starts with a name: " <i…></i> A
                // <i…></i> B " becomes " A <i…></i> B ".
                Regex r = new Regex(@"^\s<.[^<]*<.i>", RegexOptions.IgnoreCase);
                Match m = r.Match(kbSelectHtml);

                if (m.Success)
                {
                    kbSelectHtml = r.Replace(kbSelectHtml, "");
                }
                // In this branch the caret follows the breadcrumb; in the branch below it is added
                // only after the prompt text.
                kbSelectedTB.InnerHtml=kbSelectHtml+caretTB.ToString();
            }
            else
            {
                if (type == TenantTypeIds.Instance().Wiki())
                {
                    if (Authorizer.Instance().Wiki_Create(rootKB))
                        kbSelectedTB.InnerHtml = " " + angleTB.ToString() + " " + HttpUtility.HtmlEncode(rootKB.Name.Trim(5)) + " ";
                    else
                        kbSelectedTB.InnerHtml = "请选择知识分类 " + caretTB.ToString();
                }
                else if (type == TenantTypeIds.Instance().Attachment())
                {
                    if (Authorizer.Instance().Attachment_Upload(rootKB))
                        kbSelectedTB.InnerHtml = " " + angleTB.ToString() + " " + HttpUtility.HtmlEncode(rootKB.Name.Trim(5)) + " ";
                    else
                        kbSelectedTB.InnerHtml = "请选择知识分类 " + caretTB.ToString();
                }
                else if (Authorizer.Instance().Attachment_Upload(rootKB) || Authorizer.Instance().Wiki_Create(rootKB))
                {
                    kbSelectedTB.InnerHtml = " " + angleTB.ToString() + " " + HttpUtility.HtmlEncode(rootKB.Name) + " ";
                }
                else
                    kbSelectedTB.InnerHtml = "请选择知识分类 " + caretTB.ToString();
            }
            // The hidden input is rendered self-closing and placed before the button inside the
            // div.
            divTB.InnerHtml = kbIdTB.ToString(TagRenderMode.SelfClosing) + kbSelectedTB.ToString();

            return MvcHtmlString.Create(divTB.ToString());
        }
    }
}
