/*
 * Serves JSON for a mobile knowledge base page: single wiki or document details, a knowledge
 * base's breadcrumb with its child bases and contents, keyword search results, and the current
 * user's favorites. Each data action loads entities through the injected services and checks view
 * permission through Authorizer where it loads one item or base. It then passes the entities to
 * private helpers that flatten them into anonymous objects, returned by Json with GET allowed. The
 * services are settable properties and must be assigned before an action runs, since every action
 * except MobileTaskList dereferences one of them. GetKnowledgeListModel is shared by three
 * actions, so changing its output shape affects listing, search and favorites alike.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Favorites;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.KnowledgeManagement.Search;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Wikies;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.Components.Permissions;
using Brivivel.KB.Extensions;
using Brivivel.Search;
using Brivivel.UI.Widgets;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Brivivel.KB.Controllers
{
    /// <summary>
    /// 移动知识库控制器
    /// </summary>
    [UserAuthorize]
    public class MobileController : Controller
    {
        #region | Properties |

        /// <summary>
        /// 知识搜索者
        /// </summary>
        public KnowledgeSearcher knowledgeSearcher { get; set; }

        /// <summary>
        /// 附件服务
        /// </summary>
        public AttachmentService attachmentService { get; set; }

        /// <summary>
        /// 知识服务
        /// </summary>
        public KnowledgeService knowledgeService { get; set; }

        /// <summary>
        /// 收藏服务
        /// </summary>
        public FavoriteService favoriteService { get; set; }

        /// <summary>
        /// 文章服务
        /// </summary>
        public WikiService wikiService { get; set; }

        #endregion
        #region | Main Method |

        /// <summary>
        /// 移动端知识库
        /// </summary>
        /// <returns></returns>
        [Widget("Mobile_KB", "移动端知识库相关")]
        public ActionResult MobileTaskList()
        {
            // Only renders the _MobileKB view; its content is fetched afterwards through the data
            // actions below.
            return View("_MobileKB");
        }

        /// <summary>
        /// 获取文章内容数据
        /// </summary>
        /// <param name="wikiId">文章Id</param>
        /// <returns></returns>
        public ActionResult WikiDetailData(long wikiId)
        {
            // An unknown id yields a JSON error message returned as a normal Json result rather
            // than a 404 as in KBDetailData, so clients must inspect the payload shape.
            var wiki = wikiService.Get(wikiId);
            if (null == wiki)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "没有找到相关文章。"), JsonRequestBehavior.AllowGet);
            }
            // The permission check needs the loaded entity, which is why it follows the null
            // check.
            if (!Authorizer.Instance().Wiki_View(wiki))
            {
                return this.NoPermissionResult();
            }

            var model = GetWikiDetailModel(wiki);
            return Json(model, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// 获取文档内容数据
        /// </summary>
        /// <param name="docId">文档Id</param>
        /// <returns></returns>
        public ActionResult DocDetailData(long docId)
        {
            // Mirrors WikiDetailData: a missing attachment gives a JSON error message, and a
            // denied one gives the no-permission result.
            var document = attachmentService.Get(docId);
            if (null == document)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "没有找到相关文档。"), JsonRequestBehavior.AllowGet);
            }
            if (!Authorizer.Instance().Attachment_View(document))
            {
                return this.NoPermissionResult();
            }

            // The attachment's view model is built entirely by MobileViewModelAdapter.
            var model = GetDocDetailModel(document);
            return Json(model, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// 知识库列表数据
        /// </summary>
        /// <param name="parentKBId">上级知识库id,默认值为0，0时为公司知识库</param>
        /// <returns></returns>
        public ActionResult KBDetailData(long parentKBId = 0)
        {
            // The current user is needed only later, for filtering child bases by permission.
            var user = UserContext.CurrentUser;
            //当前知识库
            KnowledgeBase currKB = null;
            // An id of 0, the default, selects the company-level base instead of a lookup by id.
            if (parentKBId == 0)
            {
                currKB = this.knowledgeService.GetCompanyKB();
            }
            else
            {
                currKB = this.knowledgeService.GetKB(parentKBId);
            }
            // A base with a non-positive Id is treated the same as a missing one.
            if (currKB == null || currKB.Id <= 0)
            {
                return HttpNotFound();
            }

            //面包屑祖先知识库
            List<KnowledgeBase> ancestorKBs = new List<KnowledgeBase>();
            // The current base is appended only when ancestors exist, e.g. ancestors [A, B] for C
            // give [A, B, C], while a base with no ancestors gets an empty breadcrumb.
            var ancestorKnowledgeBases = this.knowledgeService.GetAncestorKBs(currKB.Id);
            if (ancestorKnowledgeBases != null && ancestorKnowledgeBases.Any())
            {
                ancestorKBs = ancestorKnowledgeBases.ToList();
                ancestorKBs.Add(currKB);
            }

            //祖先知识库
            var breadcrumbModels = GetKBListModel(ancestorKBs);

            //没查看知识库权限时
            if (!Authorizer.Instance().KB_View(currKB))
            {
                // The breadcrumb is built before the permission check, so a user without view
                // rights still receives the path while empty objects replace both lists.
                var noPermissionResult = new
                {
                    BreadcrumbModels = breadcrumbModels,
                    KBModels = new { },
                    KnowledgeModels = new { },
                };
                return Json(noPermissionResult, JsonRequestBehavior.AllowGet);
            }

            //有查看知识库权限的子知识库
            var permitedChildKBs = this.knowledgeService.GetPermitedChildKBs(currKB.Id, PermissionItemKeys.Instance().KB_View(), user.UserId);
            var kbModels = GetKBListModel(permitedChildKBs);

            //知识库下的全部知识
            var knowledgeList = this.knowledgeService.GetKnowledgeList(currKB.Id, MediaType.All, OrderBy.DateModifiedDesc);
            var modelList = GetKnowledgeListModel(knowledgeList);

            var result = new
            {
                BreadcrumbModels = breadcrumbModels,
                KBModels = kbModels,
                KnowledgeModels = modelList
            };

            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// 搜索类型知识数据
        /// </summary>
        /// <param name="keyword">关键字</param>
        /// <param name="pageIndex">页数</param>
        /// <returns></returns>
        public ActionResult KnowledgeListData(string keyword, int pageIndex = 1)
        {
            //搜索
            var searchResultModels = knowledgeSearcher.Search(rangeType: MediaType.All, pageIndex: pageIndex, pageSize: 20, keywords: new[] { keyword });
            // The search uses a fixed page size of 20, and the single keyword is wrapped in a
            // one-element array; PageIndex is echoed back so the client can track which page it
            // received.
            var modelList = GetKnowledgeListModel(searchResultModels);

            var result = new
            {
                PageIndex = pageIndex,
                KnowledgeModels = modelList
            };
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// 获取分页收藏夹类型数据
        /// </summary>
        /// <param name="tenantTypeId">知识类型</param>
        /// <param name="pageIndex">页数</param>
        /// <returns></returns>
        public ActionResult FavoriteListData(string tenantTypeId, int pageIndex = 1)
        {
            var user = UserContext.CurrentUser;
            List<Knowledge> knowledgeList = new List<Knowledge>();
            // A null or empty type id falls back to attachment favorites; any other unrecognised
            // value skips both branches and yields an empty list.
            if (string.IsNullOrEmpty(tenantTypeId) || tenantTypeId == TenantTypeIds.Instance().Attachment())
            {
                // Favorites are paged 10 per page, unlike search's 20, and only their ReferenceIds
                // are used to load the actual attachments.
                var attachmentFavorites = favoriteService.GetPagingFavorites(user.UserId, TenantTypeIds.Instance().Attachment(), 10, pageIndex);
                if (null != attachmentFavorites)
                {
                    var referenceIds = attachmentFavorites.Select(i => i.ReferenceId);
                    knowledgeList = new List<Knowledge>(attachmentService.Gets(referenceIds).Select(d => d as Knowledge));
                }
            }
            else if (tenantTypeId == TenantTypeIds.Instance().Wiki())
            {
                // Same flow as the attachment branch, but the ids are resolved through
                // wikiService.
                var wikiFavorites = favoriteService.GetPagingFavorites(user.UserId, TenantTypeIds.Instance().Wiki(), 10, pageIndex);
                if (null != wikiFavorites)
                {
                    var referenceIds = wikiFavorites.Select(i => i.ReferenceId);
                    knowledgeList = new List<Knowledge>(wikiService.Gets(referenceIds).Select(w => w as Knowledge));
                }
            }

            // Unlike the search action, the list is returned bare, without a PageIndex wrapper.
            var result = GetKnowledgeListModel(knowledgeList);

            return Json(result, JsonRequestBehavior.AllowGet);
        }

        #endregion
        #region | Privete Method |

        /// <summary>
        /// 获取文章项视图模型
        /// </summary>
        /// <param name="wiki"></param>
        /// <returns></returns>
        private object GetWikiDetailModel(Wiki wiki)
        {
            // The user id is needed to build the favorite state of this wiki for the current user.
            var user = UserContext.CurrentUser;

            // Summary here carries the full Body, while list items carry a truncated Summary;
            // DateModified is converted to local time and formatted to minute precision.
            var model = new
            {
                WikiId = wiki.Id,
                WikiName = wiki.Name,
                Summary = wiki.Body,
                IsDraft = wiki.IsDraft,
                UserCreated = MobileViewModelAdapter.GetUserViewModel(wiki.UserCreated),
                HitCount = wiki.HitCount,
                CommentCount = wiki.CommentCount,
                DateModified = wiki.DateModified.ToLocalTime().ToString("yyyy-MM-dd HH:mm"),
                FavoriteItem = MobileViewModelAdapter.GetFavoriteItemViewModel(user.UserId, wiki.Id, TenantTypeIds.Instance().Wiki(), FavoriteItemKeys.Instance.WikiFavorite()),
            };

            return model;
        }

        /// <summary>
        /// 获取文档项视图模型
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        private object GetDocDetailModel(Attachment document)
        {
            // Detail and list shapes for attachments differ: details come from the adapter, and
            // list items are built in GetKnowledgeListModel.
            var model = MobileViewModelAdapter.GetAttachmentViewModel(document);
            return model;
        }

        /// <summary>
        /// 获取知识项的视图模型
        /// </summary>
        /// <param name="knowledgeList"></param>
        /// <returns></returns>
        private IEnumerable<object> GetKnowledgeListModel(IEnumerable<Knowledge> knowledgeList)
        {
            // A null input yields an empty list rather than null.
            var resultList = new List<object>();
            if (null != knowledgeList)
            {
                foreach (var knowledgeModel in knowledgeList)
                {
                    // Items that are neither Wiki nor Attachment still add an empty object, so the
                    // output always has one entry per input item, in the same order.
                    object model = new { };

                    if (knowledgeModel is Wiki)
                    {
                        //如果是文章
                        var wikiModel = knowledgeModel as Wiki;
                        model = new
                        {
                            WikiId = wikiModel.Id,
                            WikiName = wikiModel.Name,
                            Summary = (!string.IsNullOrEmpty(wikiModel.Summary) && wikiModel.Summary.Length > 100) ? wikiModel.Summary.Substring(0, 100) : wikiModel.Summary,
                            LogoUrl = wikiModel.LogoUrl,
                            WikiDetailUrl = SiteUrls.Instance().MobileWikiDetailData(wikiModel.Id),
                        };
                    }
                    else if (knowledgeModel is Attachment)
                    {
                        //如果是附件
                        var attachdocModel = knowledgeModel as Attachment;
                        // The default is an HTML <i> tag named after the item's icon, but for
                        // images it is replaced by a small-size image URL with a default image
                        // fallback, so IconClass holds either markup or a URL.
                        string iconClass = string.Format("<i class=\"files-icon-big files-big-{0}\"></i>", knowledgeModel.IconName());
                        if (attachdocModel.MediaType.Equals(MediaType.Image))
                        {
                            iconClass = SiteUrls.Instance().ImageUrl(attachdocModel, "Small", true, "~/Content/images/default-image.png");
                        }

                        // Attachment items carry detail and download URLs so the client can
                        // navigate without building routes itself.
                        model = new
                        {
                            DocId = attachdocModel.Id,
                            DocName = attachdocModel.FullTrueName,
                            Summary = (!string.IsNullOrEmpty(attachdocModel.Summary) && attachdocModel.Summary.Length > 100) ? attachdocModel.Summary.Substring(0, 100) : attachdocModel.Summary,
                            CanHtmlPreview = attachdocModel.CanHtmlPreview,
                            DocDetailUrl = SiteUrls.Instance().MobileDocDetailData(attachdocModel.Id),
                            IconClass = iconClass,                            
                            AttachmentDownloadUrl = SiteUrls.Instance().AttachmentDownload(0, attachdocModel.Id),
                        };
                    }

                    resultList.Add(model);
                }
            }

            return resultList;
        }

        /// <summary>
        /// 获取知识库项的视图模型
        /// </summary>
        /// <param name="kbList"></param>
        /// <returns></returns>
        private IEnumerable<object> GetKBListModel(IEnumerable<KnowledgeBase> kbList)
        {
            // Each base is reduced to its Id and Name in input order, and a null input gives an
            // empty list, which KBDetailData relies on for the breadcrumb and child lists.
            var resultList = new List<object>();
            if (null != kbList)
            {
                foreach (var kbModel in kbList)
                {
                    object model = new
                    {
                        KBId = kbModel.Id,
                        KBName = kbModel.Name
                    };

                    resultList.Add(model);
                }
            }

            return resultList;
        }

        #endregion
    }
}
