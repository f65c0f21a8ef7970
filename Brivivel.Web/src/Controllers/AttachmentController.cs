/*
 * Serves the web actions for stored attachments: editing and renaming with a duplicate-name check
 * limited to the attachment's knowledge base, deletion, downloads, detail, history and rollback
 * pages, display partials, uploads, and the file uploader and selector dialogs. Most actions that
 * act on an existing attachment load it through attachmentService.Get and then ask
 * Authorizer.Instance() for the matching permission before changing or returning anything.
 * CheckSameName is shared by _Edit, _Rename and ValidateFileName, and _ImageShow, _VideoShow and
 * _DocumentShow share GetViewableAttachments. Download writes the response itself, either one
 * streamed file or a zip whose folders follow the knowledge base tree, and returns null. The
 * services are public settable properties that must be filled before any action runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data;
using System.IO;
using Brivivel.Core;
using Brivivel.Core.ViewModels;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.Components.Counting;
using Brivivel.Core.Components.Tags;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Favorites;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.KnowledgeManagement.Search;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.TenantTypes;
using Brivivel.Exceptions;
using Brivivel.Search;
using Brivivel.Utilities;
using Brivivel.FileSystem;
using Autofac;
using Microsoft.Owin;
using Ionic.Zip;

namespace Brivivel.Web.Controllers
{
    /// <summary>
    /// 附件控制器类
    /// 时间：2014年6月19日08:56:29
    /// </summary>
    [UserAuthorize]
    public class AttachmentController : Controller
    {
        #region 依赖注入
        /// <summary>
        /// 计数服务类
        /// </summary>
        public CountService countService { get; set; }

        /// <summary>
        /// 收藏服务类
        /// </summary>
        public FavoriteService favoriteService { get; set; }

        /// <summary>
        /// 标签服务类
        /// </summary>
        public TagService tagService { get; set; }

        /// <summary>
        /// 用户服务类
        /// </summary>
        public UserService userService { get; set; }

        /// <summary>
        /// 知识服务类
        /// </summary>
        public KnowledgeService knowledgeService { get; set; }

        /// <summary>
        /// 附件服务类
        /// </summary>
        public AttachmentService attachmentService { get; set; }

        /// <summary>
        /// 知识搜索器
        /// </summary>
        public KnowledgeSearcher knowledgeSearcher { get; set; }

        /// <summary>
        /// 租户类型服务类
        /// </summary>
        public TenantTypeService tenantTypeService { get; set; }

        /// <summary>
        /// 文件存储提供程序
        /// </summary>
        public IStoreProvider storeProvider { get; set; }
        #endregion






        #region 编辑
        /// <summary>
        /// 编辑附件属性
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult _Edit(long id)
        {
            // Looks the attachment up first, so an unknown id ends in a 404 before
            // Attachment_Update, which is given the loaded object, is ever asked.
            Attachment attachment = attachmentService.Get(id);
            if (attachment == null) { return HttpNotFound(); }
            if (!Authorizer.Instance().Attachment_Update(attachment)) { return this.NoPermissionResult(); }

            // AsEditModel turns the entity into the AttachmentVM the edit form binds to. The form
            // posts back to the JsonResult overload of _Edit below, which reloads the entity by
            // attachmentVM.Id rather than using the posted copy.
            AttachmentVM attachmentVM = attachment.AsEditModel();

            return View(attachmentVM);
        }



        /// <summary>
        /// 编辑附件属性
        /// </summary>
        /// <param name="attachmentVM"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _Edit(AttachmentVM attachmentVM)
        {
            Attachment attachment = attachmentService.Get(attachmentVM.Id);
            // A missing attachment and a denied update both yield the same no-permission result,
            // so the caller cannot tell the two apart. The check runs on the stored entity, not on
            // the posted view model.
            if (attachment == null || !Authorizer.Instance().Attachment_Update(attachment)) { return this.NoPermissionResult() as JsonResult; }

            //检验是否有重复的附件名称
            if (CheckSameName(attachment, attachmentVM.Name))
            {
                // The duplicate-name check runs before any write, so a clash leaves tags, name and
                // summary all unchanged.
                return Json(new SystemMessageData(SystemMessageType.Error, "已有相同的名称，请选择其它的名称！"));
            }

            //更新标签
            tagService.DeleteTagReference(attachment.Id, TenantTypeIds.Instance().Attachment());
            // Tags are replaced wholesale: every existing tag reference for this attachment is
            // removed first, then the posted list is added. A null Tags list is swapped for an
            // empty one, so posting no tags clears them all. Deleting first keeps references from
            // doubling when an unchanged tag is posted again.
            tagService.AddTagReference(attachment.Id, TenantTypeIds.Instance().Attachment(), attachmentVM.Tags ?? new List<string>(), UserContext.CurrentUser.UserId);

            //更新附件属性
            attachment.Name = attachmentVM.Name;
            attachment.Summary = attachmentVM.Summary;
            attachment.DateModified = DateTime.UtcNow;
            attachment.UserModified = UserContext.CurrentUser.UserId;
            // Name, summary and the modification stamp go out in one Update call after the tags
            // are written; the modification time is taken in UTC.
            attachmentService.Update(attachment);

            return Json(new SystemMessageData(SystemMessageType.Success, "编辑成功"));
        }
        #endregion

        #region 重命名附件
        /// <summary>
        /// 重命名附件
        /// </summary>
        /// <param name="attachmentId"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _Rename(long attachmentId, string name)
        {
            Attachment attachment = attachmentService.Get(attachmentId);

            // The empty-name check comes before the null and permission checks, so an empty name
            // gets this Info message even for an unknown id.
            if (string.IsNullOrEmpty(name)) { return Json(new SystemMessageData(SystemMessageType.Info, "文件名称不能为空")); }
            if (attachment == null || !Authorizer.Instance().Attachment_Update(attachment)) { return this.NoPermissionResult() as JsonResult; }

            //检验是否有重复的附件名称
            if (CheckSameName(attachment, name))
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "已有相同的名称，请选择其它的名称！"));
            }

            // Update is skipped when the name is unchanged, so DateModified and UserModified keep
            // their old values.
            if (attachment.Name != name)
            {
                attachment.Name = name;
                attachment.DateModified = DateTime.UtcNow;
                attachment.UserModified = UserContext.CurrentUser.UserId;
                attachmentService.Update(attachment);
            }

            // The success payload is FullTrueName, read after the possible rename, not a fixed
            // text.
            return Json(new SystemMessageData(SystemMessageType.Success, attachment.FullTrueName));
        }


        /// <summary>
        /// 检验是否有重复的附件名称
        /// </summary>
        /// <param name="attachment"></param>
        /// <param name="name">名称，不含扩展名</param>
        /// <returns></returns>
        private bool CheckSameName(Attachment attachment, string name)
        {
            // Duplicate names are only looked for among attachments in the same knowledge base; an
            // attachment linked to none, where GetKnowledgeInBaseByKnowledgeId returns null, never
            // clashes.
            KnowledgeInBase kbInBase = knowledgeService.GetKnowledgeInBaseByKnowledgeId(attachment.Id);
            if (kbInBase == null)
            {
                return false;
            }

            //同一知识库中所有的其它附件
            IEnumerable<KnowledgeInBase> otherAttachments = knowledgeService.GetKnowledgeInBaseByKBId(kbInBase.KBId).Where(n => n.TenantTypeId == TenantTypeIds.Instance().Attachment() && n.KnowledgeId != attachment.Id);
            Attachment otherAttachment;
            foreach (KnowledgeInBase attachmentInBase in otherAttachments)
            {
                // Each other entry is loaded one at a time; entries whose attachment no longer
                // loads are skipped.
                otherAttachment = attachmentService.Get(attachmentInBase.KnowledgeId);
                //按全路径校验
                if (otherAttachment != null && otherAttachment.FullTrueName.ToLowerInvariant() == name.ToLowerInvariant() + "." + attachment.Extension)
                {
                    // The candidate name is lowercased and joined with "." and this attachment's
                    // own Extension, then compared with the other attachment's lowercased
                    // FullTrueName. Example: name "Report" with Extension "pdf" gives
                    // "report.pdf", which matches an existing "REPORT.pdf". The loop stops at the
                    // first match.
                    return true;
                }
            }
            // No match in the knowledge base, including a base with no other attachments, means
            // the name is free.
            return false;
        }


        /// <summary>
        /// 验证附件名是否存在
        /// </summary>
        /// <param name="name">附件名称</param>
        /// <param name="id">附件编号</param>
        /// <returns></returns>
        /// “true” 远程验证成功
        /// “{“错误信息”}” 验证的错误消息，验证失败
        [HttpGet]
        public JsonResult ValidateFileName(string name, long id)
        {
            Attachment attachment = attachmentService.Get(id);
            // Reuses CheckSameName, so the posted name is taken without extension and checked
            // against the stored extension of the attachment with this id.
            bool isSame = CheckSameName(attachment, name);
            string errorMsg = string.Empty;
            if (isSame)
            {
                errorMsg = "已有相同的名称，请选择其它的名称";
            }
            else
            {
                // JSON true signals the name is free; any other JSON value, here the message
                // string, is the error to display. AllowGet is needed because MVC refuses JSON
                // replies to GET requests by default.
                return Json(true, JsonRequestBehavior.AllowGet);
            }

            return Json(errorMsg, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region 删除

        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="id">附件编号</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult _Delete(long id)
        {
            Attachment attachment = attachmentService.Get(id);
            if (attachment == null) { return Json(new SystemMessageData(SystemMessageType.Success, "删除文件失败"));}
            // Deletion needs Attachment_Delete, a separate permission from the update check used
            // by edit and rename.
            if (!Authorizer.Instance().Attachment_Delete(attachment)) { return this.NoPermissionResult(); }

            attachmentService.Delete(attachment);
            return Json(new SystemMessageData(SystemMessageType.Success, "删除文件成功"));
        }
        #endregion

        #region 查看附件




        #region 下载附件
        /// <summary>
        /// 下载附件
        /// </summary>
        /// <param name="kbIds">知识库编号集合</param>
        /// <param name="attachmentIds">附件编号集合</param>
        /// <returns></returns>
        public ActionResult Download(IEnumerable<long> kbIds, IEnumerable<long> attachmentIds)
        {
            //两个都为空时返回404
            if (((kbIds == null || kbIds.Count() == 0)) && ((attachmentIds == null || attachmentIds.Count() == 0)))
            {
                return HttpNotFound();
            }

            // Clear discards anything already buffered so the body holds only the file bytes;
            // turning BufferOutput off sends them to the client as they are written instead of
            // holding the whole file or zip in memory.
            Response.Clear();      // 容许输出二进制
            Response.BufferOutput = false;

            Attachment attachment;
            //kbIds为空，且attachmentIds不为空
            if ((kbIds == null || kbIds.Count() == 0) && (attachmentIds.Count() == 1))
            {
                // This branch runs only when no knowledge base ids are given and exactly one
                // attachment id is; a single id sent together with knowledge base ids goes to the
                // zip path instead.
                attachment = attachmentService.Get(attachmentIds.ElementAt(0));
                // A missing attachment gives 404 and a denied one the no-permission result, before
                // any download header is added.
                if (attachment == null) { return HttpNotFound(); }
                if (!Authorizer.Instance().Attachment_Download(attachment)) { return this.NoPermissionResult(); }

                string fileName = attachment.FullTrueName;

                //解决IE下文件名中文乱码的问题
                if (Request.Browser.Browser.Equals("IE", StringComparison.OrdinalIgnoreCase) || Request.UserAgent.Contains("Trident"))
                {
                    // IE and Trident-based browsers get a URL-encoded file name in
                    // Content-Disposition; other browsers get FullTrueName as it is.
                    fileName = WebUtility.UrlEncode(fileName);
                }

                Response.ContentType = attachment.ContentType;
                Response.AddHeader("Content-Disposition", string.Format("attachment; filename=\"{0}\"", fileName));
                // TransmitFile sends the stored file from disk; the disk path is built from
                // StorePath and FullStoreName, while the client only sees FullTrueName.
                Response.TransmitFile(storeProvider.GetFullLocalPath(attachment.StorePath, attachment.FullStoreName));

                //更新附件下载次数
                countService.ChangeCount(TenantTypeIds.Instance().Attachment(), attachment.Id, CountTypes.Instance().DownloadCount(), 1, false);

                // The download count is raised by 1 after the file has been queued, and null is
                // returned because the response has already been written.
                return null;
            }



            // The zip name keeps this fixed title unless exactly one knowledge base id and no
            // attachment ids are given; then it becomes that base's name, after a KB_View check on
            // the base.
            string zipFileName="我的文库";
            //kbIds不为空，且长度为1
            if (kbIds != null && kbIds.Count() == 1)
            {
                if (attachmentIds == null || attachmentIds.Count() == 0)
                {
                    KnowledgeBase kb = knowledgeService.GetKB(kbIds.ElementAt(0));
                    if (!Authorizer.Instance().KB_View(kb))
                    {
                        return this.NoPermissionResult();
                    }
                    zipFileName = kb.Name;
                }
            }
            if (Request.Browser.Browser.Equals("IE", StringComparison.OrdinalIgnoreCase))
            {
                zipFileName = WebUtility.UrlEncode(zipFileName);
            }
            Response.ContentType = "application/zip";
            Response.ContentEncoding = System.Text.Encoding.UTF8;
            Response.AddHeader("Content-Disposition", string.Format("attachment; filename=\"{0}.zip\"", zipFileName, zipFileName));

            // The archive uses UTF-8 entry names so non-ASCII file and folder names survive; all
            // entries are added first and the whole zip is produced by Save.
            using (ZipFile zip = new ZipFile(System.Text.Encoding.UTF8))
            {
                //打包指定附近
                if (attachmentIds != null && attachmentIds.Count() > 0)
                {
                    // Explicitly requested attachments go at the archive root under FullTrueName;
                    // any that fail Attachment_Download are left out silently rather than failing
                    // the request.
                    var list = attachmentService.Gets(attachmentIds);
                    foreach (var item in list)
                    {
                        if (Authorizer.Instance().Attachment_Download(item))
                        {
                            zip.AddFile(storeProvider.GetFullLocalPath(item.StorePath, item.FullStoreName)).FileName = item.FullTrueName;
                        }
                    }
                }
                //打包所有知识库
                if (kbIds != null && kbIds.Count() > 0)
                {
                    foreach (var item in kbIds)
                    {
                        // GetKBTree gives the knowledge bases to walk for this id, and kbdic maps
                        // each one's Id, as a string, to its Name for building folder names.
                        var kblist = knowledgeService.GetKBTree(item);
                        var kbdic = kblist.ToDictionary(n => n.Id.ToString(), n => n.Name);

                        foreach (var kb in kblist)
                        {
                            //二次判断是否可以显示当前知识库
                            if (!Authorizer.Instance().KB_View(kb)) {continue;}

                            // Each Path segment is mapped through kbdic; segments not found, such
                            // as ids outside this tree or empty pieces from a leading or trailing
                            // slash, are dropped. Example: Path "3/7" where only 7 is in the tree,
                            // named "Docs", gives ["Docs"].
                            var pathArr = kb.Path.Split('/');
                            var pathList = new List<string>();
                            foreach (string path in pathArr)
                            {
                                string p=null;
                                if (kbdic.TryGetValue(path, out p))
                                {
                                    pathList.Add(p);
                                }
                            }
                            string rootDirPath = string.Join("/", pathList);//获取文件夹的根路径

                            // The folder prefix is the joined mapped names plus the node's own
                            // name. Continuing the example, a node named "Specs" gets
                            // "Docs/Specs/"; with no mapped segments string.Join returns an empty
                            // string and the prefix becomes "/Specs/".
                            rootDirPath = rootDirPath + "/" + kb.Name + "/";
                            var knowledges = knowledgeService.GetKnowledgeInBaseByKBId(kb.Id, TenantTypeIds.Instance().Attachment());
                            // attachmentIds is reused for each node's attachments; the explicitly
                            // requested ids were already added above, so overwriting the parameter
                            // here does not lose them.
                            attachmentIds = knowledges.Select(n => n.KnowledgeId);
                            var attachments = attachmentService.Gets(attachmentIds);
                            foreach (var attachmentItem in attachments)
                            {
                                if (Authorizer.Instance().Attachment_Download(attachmentItem))
                                {
                                    // Each file lands under its node's folder prefix and is again
                                    // filtered by Attachment_Download.
                                    zip.AddFile(storeProvider.GetFullLocalPath(attachmentItem.StorePath, attachmentItem.FullStoreName)).FileName = rootDirPath + attachmentItem.FullTrueName;
                                }
                            }
                        }
                    }
                }
                // Save writes the finished archive into the unbuffered response stream.
                zip.Save(Response.OutputStream);
            }

            // Closing ends the response after the zip, and null tells MVC there is no further
            // result to render.
            Response.Close();

            return null;
        }
        #endregion


        #region 附件详情
        /// <summary>
        /// 附件详情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Detail(long id)
        {
            Attachment attachment = attachmentService.Get(id);
            if (attachment == null) { return HttpNotFound(); }
            if (!Authorizer.Instance().Attachment_View(attachment)) { return this.NoPermissionResult(); }

            User currentUser = UserContext.CurrentUser;


            bool hasFavorited = false;
            // The favourite flag is for the current user and this attachment under the attachment
            // tenant type.
            hasFavorited = favoriteService.IsFavorited(currentUser.UserId, attachment.Id, TenantTypeIds.Instance().Attachment());
            ViewData["hasFavorited"] = hasFavorited;

            // ReferenceId 0 and non-zero lead to different view data: 0 loads the history list
            // and, for images, the gallery ids; non-zero loads the referenced attachment instead.
            if (attachment.ReferenceId == 0)
            {
                KnowledgeInBase kbInBase = knowledgeService.GetKnowledgeInBaseByKnowledgeId(attachment.Id);

                //历史版本附件
                ViewData["historyAttachments"] = attachmentService.GetHistories(attachment.Id, 2);

                //同一知识库中，当前用户可查看的图片附件
                if (kbInBase != null && attachment.MediaType == MediaType.Image)
                {
                    // Searches the attachment's knowledge base for images ordered newest first;
                    // the loop casts each returned Knowledge to Attachment and keeps only ids the
                    // current user may view, passing that user's id to the check explicitly.
                    IEnumerable<Knowledge> knowledges = knowledgeSearcher.Search(kbInBase.KBId, false, null, MediaType.Image, KnowledgeSearchRange.All, OrderBy.DateCreatedDesc, 1000, 1, new string[0]);
                    List<long> attachmentIdsInKB = new List<long>();
                    foreach (Attachment item in knowledges)
                    {
                        if (Authorizer.Instance().Attachment_View(item, currentUser.UserId))
                        {
                            attachmentIdsInKB.Add(item.Id);
                        }
                    }
                    // Gallery ids are set only for image attachments that sit in a knowledge base;
                    // otherwise the key is absent from ViewData.
                    ViewData["attachmentIdsInKB"] = attachmentIdsInKB;
                }
            }
            else
            {
                KnowledgeInBase kbInBase = knowledgeService.GetKnowledgeInBaseByKnowledgeId(attachment.ReferenceId);
                if (kbInBase != null)
                {
                    // The referenced attachment is put into ViewData only when it belongs to a
                    // knowledge base.
                    ViewData["referenceAttachment"] = attachmentService.Get(attachment.ReferenceId);
                }
            }

            User author = userService.GetUser(attachment.UserCreated);
            ViewData["author"] = author;
            // Each successful view adds 1 to the hit count, and only after all permission checks
            // have passed.
            countService.ChangeCount(TenantTypeIds.Instance().Attachment(), attachment.Id, CountTypes.Instance().HitCount(), 1, false);

            return View(attachment);
        }
        #endregion


        #region 视频等附件详情
        /// <summary>
        /// 视频等附件详情
        /// </summary>
        /// <param name="attachmentId">附件ID</param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult OtherAttachmentDetail(long attachmentId)
        {
            Attachment attachment = attachmentService.Get(attachmentId);
            if (attachment == null) { return HttpNotFound(); }
            if (!Authorizer.Instance().Attachment_View(attachment)) { return this.NoPermissionResult(); }
            bool hasFavorited = false;
            hasFavorited = favoriteService.IsFavorited(UserContext.CurrentUser.UserId, attachment.Id, TenantTypeIds.Instance().Attachment());
            ViewData["hasFavorited"] = hasFavorited;

            // Same flow as Detail without the image gallery, rendered through this action's own
            // view.
            if (attachment.ReferenceId == 0)
            {
                //历史版本附件
                ViewData["historyAttachments"] = attachmentService.GetHistories(attachment.Id, 2);
            }
            else
            {
                KnowledgeInBase kbInBase = knowledgeService.GetKnowledgeInBaseByKnowledgeId(attachment.ReferenceId);
                if (kbInBase != null)
                {
                    ViewData["referenceAttachment"] = attachmentService.Get(attachment.ReferenceId);
                }
            }
            User author = userService.GetUser(attachment.UserCreated);
            ViewData["author"] = author;
            countService.ChangeCount(TenantTypeIds.Instance().Attachment(), attachment.Id, CountTypes.Instance().HitCount(), 1, false);
            return View(attachment);
        }
        #endregion


        #region 历史版本附件
        /// <summary>
        /// 历史版本附件
        /// </summary>
        /// <param name="id">附件编号</param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult History(long id)
        {
            Attachment attachment = attachmentService.Get(id);
            if (attachment == null) { return HttpNotFound(); }
            if (!Authorizer.Instance().Attachment_View(attachment)) { return this.NoPermissionResult(); }
            // The knowledge base id goes to the view, or null when the attachment is in none; the
            // cast to object lets the conditional mix a long with null.
            KnowledgeInBase kbInBase = knowledgeService.GetKnowledgeInBaseByKnowledgeId(id);

            // Passes int.MaxValue where Detail passes 2 for the same second argument.
            IEnumerable<Attachment> historys = attachmentService.GetHistories(id, int.MaxValue);
            ViewData["attachment"] = attachment;
            ViewData["kbId"] = kbInBase != null ? (object)kbInBase.KBId : null;
            return View(historys);
        }
        #endregion


        #region 回滚到指定版本
        /// <summary>
        /// 回滚到指定版本
        /// </summary>
        /// <param name="id">“当前版本”的编号</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _Rollback(long id)
        {
            Attachment attachment = attachmentService.Get(id);
            if (attachment == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "指定版本不存在"));
            }
            // Permission is checked on the attachment named by the given one's ReferenceId, while
            // Rollback itself receives the given id.
            Attachment attachmentOfHistory = attachmentService.Get(attachment.ReferenceId);
            if (!Authorizer.Instance().Attachment_Update(attachmentOfHistory)) { return this.NoPermissionResult() as JsonResult; }

            attachmentService.Rollback(id);

            return Json(new SystemMessageData(SystemMessageType.Success, "文档已回滚到指定版本"));
        }
        #endregion


        #region 重新转换
        /// <summary>
        /// 重新转换文档
        /// </summary>
        /// <param name="id">附件编号</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _Convert(long id)
        {
            Attachment attachment = attachmentService.Get(id);
            // Re-conversion requires the same update permission as editing.
            if (!Authorizer.Instance().Attachment_Update(attachment)) { return this.NoPermissionResult() as JsonResult; }
            attachmentService.Convert(attachment);
            return Json(new SystemMessageData(SystemMessageType.Success, "文档正在转换，请耐心等待..."));
        }
        #endregion


        #region 附件展示
        /// <summary>
        /// 图片展示
        /// </summary>
        /// <param name="attachmentIds">以逗号分隔的附件编号</param>
        /// <returns></returns>
        [HttpPost]
        public PartialViewResult _ImageShow(string attachmentIds)
        {
            // All three show actions share GetViewableAttachments and differ only in the partial
            // view they render, which MVC picks by action name.
            IEnumerable<Attachment> attachments = GetViewableAttachments(attachmentIds);
            return PartialView(attachments);
        }

        /// <summary>
        /// 视频展示
        /// </summary>
        /// <param name="attachmentIds">以逗号分隔的附件编号</param>
        /// <returns></returns>
        [HttpPost]
        public PartialViewResult _VideoShow(string attachmentIds)
        {
            IEnumerable<Attachment> attachments = GetViewableAttachments(attachmentIds);
            return PartialView(attachments);
        }

        /// <summary>
        /// 文档展示
        /// </summary>
        /// <param name="attachmentIds">以逗号分隔的附件编号</param>
        /// <returns></returns>
        [HttpPost]
        public PartialViewResult _DocumentShow(string attachmentIds)
        {
            IEnumerable<Attachment> attachments = GetViewableAttachments(attachmentIds);
            return PartialView(attachments);
        }

        /// <summary>
        /// 获取当前用户可查看的附件
        /// </summary>
        /// <param name="attachmentIds">以逗号分隔的附件编号</param>
        /// <returns></returns>
        private IEnumerable<Attachment> GetViewableAttachments(string attachmentIds)
        {
            // Null entries, from ids that no longer load, and attachments the user may not view
            // are removed; ToList runs the authorization checks once, here, rather than each time
            // the view enumerates the result.
            return attachmentService.Gets(ParseAttachmentIds(attachmentIds)).Where(n => n != null && Authorizer.Instance().Attachment_View(n)).ToList();
        }

        /// <summary>
        /// 解析以逗号分隔的附件编号
        /// </summary>
        /// <param name="attachmentIds">以逗号分隔的附件编号</param>
        /// <returns></returns>
        private List<long> ParseAttachmentIds(string attachmentIds)
        {
            List<long> ids = new List<long>();
            if (!string.IsNullOrEmpty(attachmentIds))
            {
                // Example: "12,7,12" gives [12, 7, 12] in order with duplicates kept; null or
                // empty input gives an empty list. long.Parse throws on any non-numeric piece,
                // including the empty piece from "1,,2" or a trailing comma.
                foreach (string attachmentId in attachmentIds.Split(','))
                {
                    ids.Add(long.Parse(attachmentId));
                }
            }
            return ids;
        }
        #endregion

        #endregion


        #region 上传组件相关操作


        #region 文件上传
        /// <summary>
        /// 上传附件
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public JsonResult Upload(long kbId = 0, MediaType mediaType = MediaType.Other)
        {
            long currentUserId = UserContext.CurrentUser.UserId;

            KnowledgeBase kb = null;
            if (kbId > 0)
            {
                // Uploading into a knowledge base is checked with Attachment_Upload on that base;
                // kbId 0, the default, skips the check and the file is stored without a knowledge
                // base link.
                kb = knowledgeService.GetKB(kbId);
                if (!Authorizer.Instance().Attachment_Upload(kb)) { return this.NoPermissionResult() as JsonResult; }
            }

            //取得要上传的所有附展名
            AttachmentConfigurationSection config = AttachmentConfigurationSection.GetConfiguration();
            // Only the first posted file is handled.
            HttpPostedFileBase file = Request.Files[0];
            // Extension and size are validated before anything is stored. On a bad extension the
            // message lists the allowed extensions for this media type if any are configured, else
            // the forbidden ones, and an ExceptionFacade is thrown rather than a JSON reply.
            if (!config.ValidateFileExtensions(file.FileName, mediaType))
            {
                string errorMessage = string.Empty;

                var allowedFileExtensions = config.GetAllowedFileExtensions(mediaType);
                if (allowedFileExtensions != null && allowedFileExtensions.Count() > 0)
                {
                    errorMessage = string.Format("只能上传类型为{0}的文件", string.Join(",", allowedFileExtensions));
                }
                else
                {
                    var notAllowedFileExtensions = config.GetNotAllowedFileExtensions();
                    if (notAllowedFileExtensions != null && notAllowedFileExtensions.Count() > 0)
                    {
                        errorMessage = string.Format("不允许上传类型为{0}的文件", string.Join(",", notAllowedFileExtensions));
                    }
                }
                throw new ExceptionFacade(errorMessage);
            }
            // Size is checked against the configured limit using the posted ContentLength.
            if (!config.ValidateFileSize(file.ContentLength))
            {
                throw new ExceptionFacade(string.Format("文件大小不能超过{0}", config.MaxFileSize));
            }

            Attachment attachment = null;
            if (kb != null)
            {
                Attachment existedAttachment = null;
                // The name is cut after the last backslash, so a full client path such as
                // C:\docs\a.txt becomes a.txt; with no backslash LastIndexOf returns -1 and the
                // whole name is kept.
                string fileName = file.FileName.Substring(file.FileName.LastIndexOf("\\") + 1);

                IEnumerable<KnowledgeInBase> kbInBase = knowledgeService.GetKnowledgeInBaseByKBId(kb.Id, TenantTypeIds.Instance().Attachment());
                //如果知识库中存在附件
                if (kbInBase != null && kbInBase.Count() > 0)
                {
                    IEnumerable<Attachment> otherAttachments = attachmentService.Gets(kbInBase.Select(n => n.KnowledgeId));
                    if (otherAttachments != null && otherAttachments.Count() > 0)
                    {
                        // A case-insensitive match on FullTrueName within the same knowledge base
                        // picks the attachment to replace; the first match wins.
                        existedAttachment = otherAttachments.Where(n => n.FullTrueName.ToLowerInvariant() == fileName.ToLowerInvariant()).FirstOrDefault();
                    }
                }
                if (existedAttachment == null)
                {
                    // A new file is stored first and then linked to the knowledge base, because
                    // AddKnowledge needs the new attachment's Id.
                    attachment = attachmentService.Upload(currentUserId, file);
                    knowledgeService.AddKnowledge(attachment.Id, TenantTypeIds.Instance().Attachment(), kb.Id);
                }
                else
                {
                    // When the name already exists, the upload goes to Update on the existing id
                    // instead of creating a second attachment with the same name.
                    attachment = attachmentService.Update(existedAttachment.Id, currentUserId, file);
                }
            }
            else
            {
                attachment = attachmentService.Upload(currentUserId, file);
            }

            // Image uploads return Medium and Small image URLs with a default image fallback;
            // other media get an empty imageUrl and a thumbnail URL from AttachmentThumbnailUrl.
            return Json(new
            {
                id = attachment.Id,
                name = attachment.FullTrueName,
                mediaType = attachment.MediaType.ToString(),
                fileIconName = attachment.IconName(),
                imageUrl = attachment.MediaType == MediaType.Image ? SiteUrls.Instance().ImageUrl(attachment, "Medium", true, "~/Content/images/default-image.png") : string.Empty,
                thumbImageUrl = attachment.MediaType == MediaType.Image ? SiteUrls.Instance().ImageUrl(attachment, "Small", true, "~/Content/images/default-image.png") : SiteUrls.Instance().AttachmentThumbnailUrl(attachment, true),
                detailUrl = SiteUrls.Instance().AttachmentDetail(attachment.Id)
            });
        }
        #endregion



        #region 剪切图片上传工具特定上传方法
        /// <summary>
        /// 剪切图片上传工具特定上传方法
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public JsonResult ImageUpload(int imageWidth, int imageHeight)
        {
            //验证文件格式和大小，同Upload
            AttachmentConfigurationSection config = AttachmentConfigurationSection.GetConfiguration();
            HttpPostedFileBase file = Request.Files[0];
            // The checks below run only when a file with a non-empty name was posted.
            if (Request.Files.Count > 0 && !string.IsNullOrEmpty(Request.Files[0].FileName))
            {
                string errorMessage = string.Empty;
                //取得要上传的所有附展名
                string[] fileExtensions = new string[] { ".jpg", ".jpeg", ".bmp", ".png" };

                string fileName = file.FileName;

                // The extension is everything from the last dot, lowercased, so "Photo.JPG" passes
                // as ".jpg"; a name with no dot makes LastIndexOf return -1, and Substring then
                // throws.
                if (!fileExtensions.Contains(fileName.Substring(fileName.LastIndexOf('.')).ToLowerInvariant()))
                {
                    errorMessage = string.Format("只能上传类型为{0}的文件", string.Join(",", fileExtensions));
                    throw new ExceptionFacade(errorMessage);
                }
                double fileSize = file.ContentLength;
                // 10485760 bytes is 10 × 1024 × 1024, the 10M named in the message.
                if (fileSize > 10485760)
                {
                    throw new ExceptionFacade("文件大小不允许超过10M");
                }
            }
            // The requested width and height go to the service and are reused to build the
            // returned image URL for the same size.
            Attachment attachment = attachmentService.ImageUpload(UserContext.CurrentUser.UserId, imageWidth,imageHeight,file);

            return Json(new
            {
                id = attachment.Id,
                name = attachment.FullTrueName,
                mediaType = attachment.MediaType.ToString(),
                fileIconName = attachment.IconName(),
                imageUrl = SiteUrls.Instance().ImageUrl(attachment.Id,imageWidth,imageHeight,true,"~/Content/images/default-image.png")
            });
        }
        #endregion



        #region 文件管理器
        /// <summary>
        /// 文件管理器
        /// </summary>
        /// <param name="kbId">知识库ID</param>
        /// <param name="mediaType">媒体类型</param>
        /// <param name="showSelector">是否显示知识库选择器</param>
        /// <param name="ownerId">知识库所有者ID</param>
        /// <param name="tenantTypeId">组件ID，如用户组件、团队组件等</param>
        /// <param name="callback">文件上传成功后的回调函数名</param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult _FileUploader(long? kbId = null, MediaType? mediaType = null, bool showSelector = false, long? ownerId = null, string tenantTypeId = null, string callback = null)
        {
            AttachmentConfigurationSection config = AttachmentConfigurationSection.GetConfiguration();

            //设定文件上传组件要允许的文件类型
            if (mediaType.HasValue && mediaType.Value != MediaType.All)
            {
                // Allowed extensions reach the view only for a specific media type; no type or
                // MediaType.All leaves the key unset.
                var allowedFileExtensions = config.GetAllowedFileExtensions(mediaType.Value);
                if (allowedFileExtensions != null && allowedFileExtensions.Count() > 0)
                {
                    ViewData["allowedFileExtensions"] = string.Join(",", allowedFileExtensions);
                }
            }

            //知识库ID
            ViewData["kbId"] = kbId;

            //媒体类型
            ViewData["mediaType"] = mediaType;

            //所有者ID
            ViewData["ownerId"] = ownerId;

            //租户类型编号
            ViewData["tenantTypeId"] = tenantTypeId;

            //文件上传成功后的callback
            ViewData["callback"] = callback;


            if (showSelector)
            {
                KnowledgeBase kb = null;
                // The user tenant type uses the current user's own knowledge base; any other
                // tenant type looks up the team base by ownerId, which must then have a value,
                // since .Value on a null long? throws InvalidOperationException.
                if (tenantTypeId == TenantTypeIds.Instance().User())
                {
                    kb = knowledgeService.GetUserKB(UserContext.CurrentUser.UserId);
                }
                else
                {
                    kb = knowledgeService.GetTeamKB(ownerId.Value, tenantTypeId);
                }

                //如果未找到指定的知识库，则不显示选择器
                if (kb == null)
                {
                    // The selector is hidden when no knowledge base is found, so the view never
                    // offers one without a base behind it.
                    showSelector = false;
                }
            }
            ViewData["showSelector"] = showSelector;

            if (!string.IsNullOrEmpty(tenantTypeId))
            {
                // The tenant type name is looked up only when a tenant type id is given.
                ViewData["tenantTypeName"] = tenantTypeService.GetTenantTypeName(tenantTypeId);
            }

            return View(config);
        }

        #endregion



        /// <summary>
        /// 文件选择器
        /// </summary>
        /// <param name="ownerId">组件所属主体的编号，如用户编号或团队编号等</param>
        /// <param name="tenantTypeId">组件编号</param>
        /// <param name="mediaType">媒体类型</param>
        /// <param name="callback">回调函数名</param>
        /// <returns></returns>
        public ActionResult _FileSelector(long ownerId = 0, string tenantTypeId = null, MediaType mediaType = MediaType.Document, string callback = null)
        {

            KnowledgeBase kb = null;

            //默认显示自己的知识库
            if (tenantTypeId == TenantTypeIds.Instance().User())
            {
                // Same user-versus-team choice as _FileUploader, but ownerId defaults to 0 and a
                // missing knowledge base reaches the view as a null model.
                kb = knowledgeService.GetUserKB(UserContext.CurrentUser.UserId);
            }
            else
            {
                kb = knowledgeService.GetTeamKB(ownerId, tenantTypeId);
            }
            ViewData["ownerId"] = ownerId;
            ViewData["tenantTypeId"] = tenantTypeId;
            ViewData["mediaType"] = mediaType;
            ViewData["callback"] = callback;
            // Unlike _FileUploader, the tenant type name is looked up here even when tenantTypeId
            // is null.
            ViewData["tenantTypeName"] = tenantTypeService.GetTenantTypeName(tenantTypeId);

            return View(kb);
        }
        #endregion
    }
}
