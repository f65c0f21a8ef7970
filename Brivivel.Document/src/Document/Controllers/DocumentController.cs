/*
 * Serves the personal document library. It shows a knowledge base (folder) with its item count and
 * ancestors, lists its contents or keyword search hits, and handles AJAX create, rename, delete
 * and move of folders and documents. Every action works through the property-injected
 * KnowledgeService, AttachmentService and KnowledgeSearcher, and each change is preceded by an
 * Authorizer check. Mutating actions answer with SystemMessageData JSON whose type marks success,
 * validation failure or business failure. Exceptions from delete and move are caught and their
 * message is returned in that JSON.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.KnowledgeManagement.Search;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.ViewModels;
using Brivivel.Search;
using System;
using System.Linq;
using System.Web.Mvc;

namespace Brivivel.Document.Controllers
{
    [UserAuthorize]
    public class DocumentController : Controller
    {
        public KnowledgeService knowledgeService { set; get; }
        public AttachmentService attachmentService { set; get; }
        public KnowledgeSearcher knowledgeSearcher { set; get; }
        /// <summary>
        /// kbId 0 means the current user's own knowledge base. If the user has none, the view
        /// renders with isOpenKB false and no other view data. A nonzero kbId that resolves to
        /// nothing gives 404, and one the user may not view gives the no-permission result.
        /// </summary>
        public ActionResult Index(long kbId = 0)
        {
            var user = UserContext.CurrentUser;
            Core.Components.KnowledgeManagement.Models.KnowledgeBase currentKB = null;
            //获取当前知识库(文件夹)
            if (kbId == 0)
            {//获取当前登录人所属的知识库
                currentKB = knowledgeService.GetUserKB(user.UserId);
                if (currentKB == null)
                {
                    this.ViewData["isOpenKB"] = false;
                    return View();
                }
            }
            else
            {
                //获取指定的知识库
                currentKB = knowledgeService.GetKB(kbId);
                if (currentKB == null)
                {
                    return HttpNotFound();
                }
                //验证权限
                if (!Authorizer.Instance().KB_View(currentKB))
                {
                    return this.NoPermissionResult();
                }
            }
            this.ViewData["currentKB"] = currentKB;
            // The count is taken by enumerating everything GetKnowledgeList returns for this
            // folder across all media types. The ordering argument has no effect on the count.
            long attachmentCount = knowledgeService.GetKnowledgeList(currentKB.Id, MediaType.All, OrderBy.Latest).Count();
            this.ViewData["attachmentCount"] = attachmentCount;
            //获取层级关系
            var parentKBs = knowledgeService.GetAncestorKBs(currentKB.Id);
            this.ViewData["parentKBs"] = parentKBs;
            return View();
        }

        /// <summary>
        /// Resolves the folder like Index does, except that a user without their own knowledge base
        /// gets 404 instead of an empty view.
        /// </summary>
        public ActionResult _List(string keyword = null, long kbId = 0)
        {
            var user = UserContext.CurrentUser;
            Core.Components.KnowledgeManagement.Models.KnowledgeBase kb = null;
            if (kbId == 0)
            {//获取当前登录人所属的知识库
                kb = knowledgeService.GetUserKB(user.UserId);
                if (kb == null)
                {
                    return HttpNotFound();
                }
            }
            else
            {
                //获取指定的知识库
                kb = knowledgeService.GetKB(kbId);
                //验证权限
                if (!Authorizer.Instance().KB_View(kb))
                {
                    return this.NoPermissionResult();
                }
            }

            var knowledges = default(System.Collections.Generic.IEnumerable<Core.Components.KnowledgeManagement.Models.Knowledge>);
            // Without a keyword, the view gets this folder's items and its child folders sorted by
            // name. With a keyword, the searcher covers this folder and all descendants in one
            // page of up to 10000 hits, and childKBs is not set.
            if (string.IsNullOrEmpty(keyword))
            {
                knowledges = knowledgeService.GetKnowledgeList(kb.Id, MediaType.All, OrderBy.Latest);
                var children = knowledgeService.GetChildKBs(kb.Id).OrderBy(n => n.Name);
                this.ViewData["childKBs"] = children;
            }
            else
            {
                knowledges = this.knowledgeSearcher.Search(kb.Id, false, null, MediaType.All, Core.Components.KnowledgeManagement.Search.KnowledgeSearchRange.CurrentAndAllChildren, OrderBy.Recommended, pageSize: 10000, pageIndex: 1, keywords: keyword);
            }
            // The result is re-sorted by Name whichever source was used, so the search's
            // recommended order is not kept.
            return PartialView(knowledges.OrderBy(n => n.Name));
        }

        #region Directory创建文件夹

        /// <summary>
        /// Returns the create-folder form prefilled with the parent id, but only when the user may
        /// manage that parent.
        /// </summary>
        [HttpGet]
        public ActionResult _CreateDirectory(long parentKBId)
        {
            if (!Authorizer.Instance().KB_Manage(parentKBId))
            {
                return this.NoPermissionResult();
            }
            var vm = new KnowledgeBaseVM()
            {
                ParentId = parentKBId
            };
            return View(vm);
        }

        [HttpPost]
        public JsonResult _CreateDirectory(KnowledgeBaseVM vm)
        {
            var parentKB = this.knowledgeService.GetKB(vm.ParentId);
            if (!Authorizer.Instance().KB_Manage(parentKB))
            {
                return this.NoPermissionResult() as JsonResult;
            }
            // Names are compared with ==, which is case-sensitive, so "Reports" and "reports" can
            // both exist under one parent.
            var exitsSameNameKbs = this.knowledgeService.GetChildKBs(parentKB.Id);
            if (exitsSameNameKbs != null && exitsSameNameKbs.Count(n => n.Name == vm.Name) > 0)
            {
                return Json(new SystemMessageData(SystemMessageType.FAILBUSINESS, "已有相同的名称，请选择其它的名称！"));
            }
            // The new folder takes owner and tenant type from its parent. Depth is the parent's
            // Depth plus one, and Path appends the parent id and a slash to the parent's Path. For
            // example, a parent with Id 7, Depth 1 and Path "/3/" gives Depth 2 and Path "/3/7/".
            var knowledgeBase = new Core.Components.KnowledgeManagement.Models.KnowledgeBase()
            {
                ParentId = parentKB.Id,
                OwnerId = parentKB.OwnerId,
                Depth = parentKB.Depth + 1,
                Path = parentKB.Path + parentKB.Id + "/",
                TenantTypeId = parentKB.TenantTypeId,
                InheritPermission = true,
                IsBuiltIn = false,
                Name = vm.Name,
                Logo = vm.Logo,
                Description = vm.Description,
                UserCreated = UserContext.CurrentUser.UserId,
                UserModified = UserContext.CurrentUser.UserId,
                DateCreated = DateTime.UtcNow,
                DateModified = DateTime.UtcNow
            };
            knowledgeService.CreateKB(knowledgeBase);
            return Json(new SystemMessageData(SystemMessageType.SUCCESS, "新建文件夹成功！"));
        }
        #endregion

        /// <summary>
        /// Checks run in order: an empty name is rejected before any permission check, a missing
        /// attachment is treated as no permission, then a sibling name clash is refused. The
        /// attachment is saved only when the name really changes, and the reply carries
        /// FullTrueName either way.
        /// </summary>
        [HttpPost]
        public JsonResult _Rename(long attachmentId, string name)
        {
            var attachment = attachmentService.Get(attachmentId);
            if (string.IsNullOrEmpty(name))
            {
                return Json(new SystemMessageData(SystemMessageType.VALIDATION, "文件名称不能为空"));
            }
            if (attachment == null || !Authorizer.Instance().Attachment_Update(attachment))
            {
                return this.NoPermissionResult() as JsonResult;
            }
            if (this.CheckSameName(attachment, name))
            {
                return Json(new SystemMessageData(SystemMessageType.FAILBUSINESS, "已有相同的名称，请选择其它的名称！"));
            }

            if (attachment.Name != name)
            {
                attachment.Name = name;
                attachment.DateModified = DateTime.UtcNow;
                attachment.UserModified = UserContext.CurrentUser.UserId;
                attachmentService.Update(attachment);
            }
            return Json(new SystemMessageData(SystemMessageType.SUCCESS, attachment.FullTrueName));
        }

        /// <summary>
        /// Finds the folder holding this attachment, then loads every other attachment-typed item
        /// in it. Each FullTrueName is compared case-insensitively with name plus "." plus this
        /// attachment's Extension, so name is expected without an extension. For example, renaming
        /// a docx to "Plan" clashes with a sibling whose FullTrueName is "PLAN.docx". Each sibling
        /// costs one attachmentService.Get call.
        /// </summary>
        private bool CheckSameName(Attachment attachment, string name)
        {
            var knowledgeInBase = this.knowledgeService.GetKnowledgeInBaseByKnowledgeId(attachment.Id);
            var exitsSameNameAttachments = this.knowledgeService.GetKnowledgeInBaseByKBId(knowledgeInBase.KBId).Where(n => n.TenantTypeId == TenantTypeIds.Instance().Attachment() && n.KnowledgeId != attachment.Id);
            foreach (var kib in exitsSameNameAttachments)
            {
                var att = this.attachmentService.Get(kib.KnowledgeId);
                if (att != null && att.FullTrueName.ToLowerInvariant() == name.ToLowerInvariant() + "." + attachment.Extension)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The siblings are the children of this folder's parent. The folder itself is excluded, so
        /// resubmitting its current name succeeds without an update. The comparison is
        /// case-sensitive, as in folder creation.
        /// </summary>
        [HttpPost]
        public ActionResult _RenameDirectory(long kbId, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return Json(new SystemMessageData(SystemMessageType.FAILBUSINESS, "文件夹名称不能为空"));
            }
            var kb = knowledgeService.GetKB(kbId);
            if (!Authorizer.Instance().KB_Manage(kb))
            {
                return this.NoPermissionResult();
            }
            var exitsSameNameKbs = this.knowledgeService.GetChildKBs(kb.ParentId);
            if (exitsSameNameKbs != null && exitsSameNameKbs.Count(n => n.Name == name && n.Id != kb.Id) > 0)
            {
                return Json(new SystemMessageData(SystemMessageType.FAILBUSINESS, "已有相同的名称，请选择其它的名称！"));
            }
            if (kb.Name != name)
            {
                kb.Name = name;
                kb.UserModified = UserContext.CurrentUser.UserId;
                kb.DateModified = DateTime.UtcNow;
                knowledgeService.UpdateKB(kb);
            }
            return Json(new SystemMessageData(SystemMessageType.SUCCESS, kb.Name));
        }

        /// <summary>
        /// DeleteKB is called with false. Any exception it throws comes back as a business failure
        /// carrying its message.
        /// </summary>
        [HttpPost]
        public ActionResult _DeleteDirectory(long kbId)
        {
            var kb = knowledgeService.GetKB(kbId);
            if (kb == null)
            {
                return Json(new SystemMessageData(SystemMessageType.FAILBUSINESS, "删除文件夹失败"));
            }
            if (!Authorizer.Instance().KB_Manage(kb))
            {
                return this.NoPermissionResult();
            }
            try
            {
                knowledgeService.DeleteKB(kb, false);
            }
            catch (Exception ex)
            {
                return Json(new SystemMessageData(SystemMessageType.FAILBUSINESS, ex.Message));
            }
            return Json(new SystemMessageData(SystemMessageType.SUCCESS, "删除文件夹成功"));
        }

        /// <summary>
        /// Needs manage rights on both the source folder, found through the item's
        /// knowledge-in-base link, and the target folder. A refusal loads the folder lacking rights
        /// so its name appears in the message.
        /// </summary>
        [HttpPost]
        public ActionResult _MoveDocument(long knowledgeId, long targetKBId)
        {
            var knowledgeInBase = this.knowledgeService.GetKnowledgeInBaseByKnowledgeId(knowledgeId);
            if (!Authorizer.Instance().KB_Manage(knowledgeInBase.KBId))
            {
                var kb = this.knowledgeService.GetKB(knowledgeInBase.KBId);
                return Json(new SystemMessageData(SystemMessageType.FAILBUSINESS, string.Format("缺少对文件夹[{0}]的管理权限", kb.Name)));
            }
            if (!Authorizer.Instance().KB_Manage(targetKBId))
            {
                var kb = this.knowledgeService.GetKB(targetKBId);
                return Json(new SystemMessageData(SystemMessageType.FAILBUSINESS, string.Format("缺少对文件夹[{0}]的管理权限", kb.Name)));
            }
            try
            {
                this.knowledgeService.MoveKnowledge(knowledgeId, targetKBId);
            }
            catch (Exception ex)
            {
                return Json(new SystemMessageData(SystemMessageType.FAILBUSINESS, string.Format("操作失败，{0}", ex.Message)));
            }
            return Json(new SystemMessageData(SystemMessageType.SUCCESS, "移动文件成功"));
        }

        /// <summary>
        /// Applies the same two-sided manage check to the folder being moved and to the target.
        /// Exceptions from MoveKB come back prefixed as a failed operation.
        /// </summary>
        [HttpPost]
        public ActionResult _MoveDirectory(long kbId, long targetKBId)
        {
            if (!Authorizer.Instance().KB_Manage(kbId))
            {
                var kb = this.knowledgeService.GetKB(kbId);
                return Json(new SystemMessageData(SystemMessageType.FAILBUSINESS, string.Format("缺少对文件夹[{0}]的管理权限", kb.Name)));
            }
            if (!Authorizer.Instance().KB_Manage(targetKBId))
            {
                var kb = this.knowledgeService.GetKB(targetKBId);
                return Json(new SystemMessageData(SystemMessageType.FAILBUSINESS, string.Format("缺少对文件夹[{0}]的管理权限", kb.Name)));
            }
            try
            {
                this.knowledgeService.MoveKB(kbId, targetKBId);
            }
            catch (Exception ex)
            {
                return Json(new SystemMessageData(SystemMessageType.FAILBUSINESS, string.Format("操作失败，{0}", ex.Message)));
            }
            return Json(new SystemMessageData(SystemMessageType.SUCCESS, "移动文件夹成功"));
        }

    }
}
