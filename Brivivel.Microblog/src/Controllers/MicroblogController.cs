/*
 * Handles the microblog ("share") feature of an MVC site: it creates posts from the browser and
 * from mobile, forwards and deletes them, and renders detail, topic, attachment, team and user
 * activity views and widgets. Create builds a MicroblogEntity, packs attachment ids and notice
 * targets into JSON strings keyed by kind, can copy a referenced attachment or wiki into a
 * knowledge base, and then passes the entity to microblogService.Create. Read actions load a post,
 * check Authorizer and pass derived data through ViewData. GetSourceText builds an HTML "from"
 * link for posts whose tenant is not a user, and _notice turns the stored notice JSON back into
 * user ids and organization names. The services are public settable properties with no
 * initializer, so they must be assigned from outside before any action uses them.
 */
using Brivivel.Miscellaneous;
using Brivivel.Core;
using Brivivel.Core.Components.Activities;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Comments;
using Brivivel.Core.Components.Favorites;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.ParsedMedia;
using Brivivel.Core.Components.Tags;
using Brivivel.Core.Components.Teams;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Wikies;
using Brivivel.Core.Data;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.TenantTypes;
using Brivivel.Microblog.Extensions;
using Brivivel.Microblog.Models;
using Brivivel.Microblog.Services;
using Brivivel.UI.Widgets;
using Brivivel.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;

namespace Brivivel.Microblog.Controllers
{
    /// <summary>
    /// This attribute sits on the class, so it applies to every action below.
    /// </summary>
    [UserAuthorize]
    public class MicroblogController : Controller
    {
        #region Serivces

        /// <summary>
        /// Like every service property here, this has no default and stays null until something
        /// outside the controller assigns it.
        /// </summary>
        public MicroblogService microblogService
        {
            get;
            set;
        }

        public ActivityService activityService
        {
            get;
            set;
        }

        public ParsedMediaService parsedMediaService
        {
            get;
            set;
        }

        public TagService tagService
        {
            get;
            set;
        }

        public AttachmentService attachmentService
        {
            get;
            set;
        }

        public OrganizationService organizationService
        {
            get;
            set;
        }

        public KnowledgeService knowledgeService
        {
            get;
            set;
        }

        public WikiService wikiService
        {
            get;
            set;
        }

        public UserService userService
        {
            get;
            set;
        }

        public CommentService commentService
        {
            get;
            set;
        }

        public FavoriteService favoriteService
        {
            get;
            set;
        }

        /// <summary>
        /// Used only by _notice, to split a post's NoticeUser JSON into user ids and organization
        /// ids.
        /// </summary>
        public AtUserBodyProcessor bodyProcessor
        {
            get;
            set;
        }

        /// <summary>
        /// Used only by GetSourceText, to get the type name, display name and URL of a post's
        /// non-user, non-organization tenant.
        /// </summary>
        public TenantTypeService tenantTypeService
        {
            get;
            set;
        }

        /// <summary>
        /// Topic searches this list by TenantTypeId to find the service that loads the team owning
        /// a topic.
        /// </summary>
        public IEnumerable<ITeamService> teamServices
        {
            get;
            set;
        }

        #endregion Serivces

        #region Create

        /// <summary>
        /// Renders the share form and passes every argument through ViewData. A missing ownerId is
        /// checked for permission as owner 0.
        /// </summary>
        [HttpGet]
        public ActionResult _Create(string tenantTypeId, long? ownerId, long? objectId, string content, bool isInModal = false, string sourceTenantTypeId = null, string callback = null, bool isNotice = false, bool isTopic = false)
        {
            if (!Authorizer.Instance().Microblog_Create(ownerId ?? 0, tenantTypeId))
            {
                return this.NoPermissionResult();
            }

            ViewData["tenantTypeId"] = tenantTypeId;
            ViewData["ownerId"] = ownerId;
            ViewData["objectId"] = objectId;
            ViewData["content"] = WebUtility.UrlDecode(content);
            ViewData["isInModal"] = isInModal;
            ViewData["sourceTenantTypeId"] = sourceTenantTypeId;
            ViewData["callback"] = callback;
            ViewData["isNotice"] = isNotice;
            ViewData["isTopic"] = isTopic; // 是否在话题页

            return View();
        }

        /// <summary>
        /// Posts a new share. It checks the rights and the body, fills the entity, folds a
        /// referenced attachment into the id lists, encodes the attachments and notice targets as
        /// JSON, can copy the referenced item into knowledge base kbId, and saves the post last.
        /// </summary>
        [HttpPost]
        public ActionResult Create(string microblogBody, ShareRange range, IList<string> onlineImages, IList<string> onlineVideos, IList<string> imageIds, IList<string> videoIds, IList<string> musicIds, IList<string> attachmentIds, IEnumerable<long> noticeUserId, IEnumerable<long> noticeOrganizationId, string tenantTypeId = null, long ownerId = 0, long? objectId = null, string sourceTenantTypeId = null, long kbId = 0)
        {
            // Unlike _Create, ownerId here is already a plain long that defaults to 0, so the same
            // check receives 0 when no owner is posted.
            if (!Authorizer.Instance().Microblog_Create(ownerId, tenantTypeId))
            {
                return this.NoPermissionResult();
            }

            // An empty body stops the request before any attachment or knowledge base work is
            // done.
            if (string.IsNullOrEmpty(microblogBody))
            {
                return Json(new SystemMessageData(SystemMessageType.Failure, "内容不能为空"));
            }

            var currentUser = UserContext.CurrentUser;
            var microblog = new MicroblogEntity();
            microblog.Author = currentUser.TrueName;
            microblog.PostWay = ClientType.Browser;
            microblog.UserId = currentUser.UserId;
            // Falls back to the poster's own stream: ownerId 0 with a null tenantTypeId gives
            // OwnerId = current user id and the user tenant type.
            microblog.OwnerId = ownerId > 0 ? ownerId : currentUser.UserId;
            microblog.TenantTypeId = !string.IsNullOrEmpty(tenantTypeId) ? tenantTypeId : TenantTypeIds.Instance().User();
            microblog.Body = microblogBody;
            microblog.Range = range;

            // When the shared object is an attachment, its id is added to the list that matches
            // its media type, so it is encoded with the user's own uploads. For example, image 42
            // adds "42" to imageIds, and a list that was null is created first.
            if (objectId != null && objectId.Value > 0 && sourceTenantTypeId == TenantTypeIds.Instance().Attachment())
            {
                //将引用的资料加到分享中
                var attachment = attachmentService.Get(objectId.Value);
                // The poster must be able to view the referenced attachment before it can appear
                // in the post.
                if (!Authorizer.Instance().Attachment_View(attachment))
                {
                    return this.NoPermissionResult();
                }

                if (attachment.MediaType == MediaType.Image)
                {
                    if (imageIds == null)
                    {
                        imageIds = new List<string>();
                    }

                    imageIds.Add(objectId.Value.ToString());
                }
                else if (attachment.MediaType == MediaType.Video)
                {
                    if (videoIds == null)
                    {
                        videoIds = new List<string>();
                    }

                    videoIds.Add(objectId.Value.ToString());
                }
                else
                {
                    if (attachmentIds == null)
                    {
                        attachmentIds = new List<string>();
                    }

                    attachmentIds.Add(objectId.Value.ToString());
                }
            }

            // Each non-empty list goes under a fixed key and empty lists are left out. For
            // example, imageIds ["42"] and attachmentIds ["7"] give {"image":["42"],"file":["7"]}.
            // The image, video, music and file keys match the ones _formatAttachments writes.
            var attachmentDic = new Dictionary<string, IEnumerable<string>>();
            if (onlineImages != null && onlineImages.Count() > 0)
            {
                attachmentDic["onlineImage"] = onlineImages;
            }
            if (onlineVideos != null && onlineVideos.Count() > 0)
            {
                attachmentDic["onlineVideo"] = onlineVideos;
            }
            if (imageIds != null && imageIds.Count() > 0)
            {
                attachmentDic["image"] = imageIds;
            }
            if (videoIds != null && videoIds.Count() > 0)
            {
                attachmentDic["video"] = videoIds;
            }
            if (musicIds != null && musicIds.Count() > 0)
            {
                attachmentDic["music"] = musicIds;
            }
            if (attachmentIds != null && attachmentIds.Count() > 0)
            {
                attachmentDic["file"] = attachmentIds;
            }

            // With no attachments at all, the Attachment property is not assigned.
            if (attachmentDic.Count > 0)
            {
                microblog.Attachment = System.Web.Helpers.Json.Encode(attachmentDic);
            }

            // Uses the same "user" and "organization" keys as _formatNoticeToObj, and _notice
            // later reads them back through bodyProcessor.
            var noticeDic = new Dictionary<string, IEnumerable<long>>();
            if (noticeUserId != null && noticeUserId.Any())
            {
                noticeDic["user"] = noticeUserId;
            }
            if (noticeOrganizationId != null && noticeOrganizationId.Any())
            {
                noticeDic["organization"] = noticeOrganizationId;
            }

            if (noticeDic.Count > 0)
            {
                microblog.NoticeUser = System.Web.Helpers.Json.Encode(noticeDic);
            }

            // Copies the shared item into knowledge base kbId. Only attachment and wiki sources
            // are handled, and any other sourceTenantTypeId skips this block. The copy is made
            // before the post itself is saved.
            if (kbId > 0)
            {
                if (sourceTenantTypeId == TenantTypeIds.Instance().Attachment())
                {
                    //判断是否有权限编辑资料
                    if (!Authorizer.Instance().Attachment_Upload(kbId))
                    {
                        return this.NoPermissionResult();
                    }

                    var attachment = attachmentService.Get(objectId.Value);
                    //判断是否可以查看这个文档
                    if (!Authorizer.Instance().Attachment_View(attachment))
                    {
                        return this.NoPermissionResult();
                    }

                    // The copy is a clone, so the source record is left unchanged. The clone is
                    // given the current user as creator and modifier, and UTC now as both
                    // timestamps.
                    attachment = attachment.Clone();
                    attachment.UserCreated = currentUser.UserId;
                    attachment.UserModified = currentUser.UserId;
                    attachment.DateCreated = DateTime.UtcNow;
                    attachment.DateModified = DateTime.UtcNow;

                    bool isSameAttachment = false;
                    // Looks at the attachments already in the base, except one with the clone's
                    // own id, to find an entry that the copy should overwrite instead of
                    // duplicate.
                    var list = knowledgeService.GetKnowledgeInBaseByKBId(kbId).Where(n => n.TenantTypeId == TenantTypeIds.Instance().Attachment() && n.KnowledgeId != attachment.Id);
                    foreach (var item in list)
                    {
                        var att = attachmentService.Get(item.KnowledgeId);
                        // The match lowercases the existing full name and the copy's name, but
                        // appends the copy's extension as stored. Attachments that fail to load
                        // are skipped.
                        if (att != null && att.FullTrueName.ToLowerInvariant() == attachment.Name.ToLowerInvariant() + "." + attachment.Extension)
                        {
                            // Every match found is updated with the copy's content, so two
                            // matching entries are both overwritten.
                            attachmentService.Update(att.Id, currentUser.UserId, attachment);
                            isSameAttachment = true;
                        }
                    }

                    // A new attachment is created and registered in the base only when no existing
                    // entry matched.
                    if (!isSameAttachment)
                    {
                        attachmentService.Create(attachment);
                        knowledgeService.AddKnowledge(attachment.Id, TenantTypeIds.Instance().Attachment(), kbId);
                    }
                }
                else if (sourceTenantTypeId == TenantTypeIds.Instance().Wiki())
                {
                    //判断是否有权限编辑资料
                    if (!Authorizer.Instance().Wiki_Create(kbId))
                    {
                        return this.NoPermissionResult();
                    }

                    // The wiki branch clones the page and resets its authorship and timestamps in
                    // the same way as the attachment branch.
                    var wiki = wikiService.Get(objectId.Value);
                    //判断是否可以查看这个文档
                    if (!Authorizer.Instance().Wiki_View(wiki))
                    {
                        return this.NoPermissionResult();
                    }

                    wiki = wiki.Clone();
                    wiki.UserCreated = currentUser.UserId;
                    wiki.UserModified = currentUser.UserId;
                    wiki.DateCreated = DateTime.UtcNow;
                    wiki.DateModified = DateTime.UtcNow;
                    // Tag references are looked up with wiki.Id before wikiService.Create, while
                    // AddTagReference and AddKnowledge use wiki.Id as it stands after Create. The
                    // order of these calls decides which id each one gets.
                    var tags = tagService.GetTagReferences(wiki.Id, TenantTypeIds.Instance().Wiki()).Select(n => n.TagName);

                    wikiService.Create(wiki);
                    tagService.AddTagReference(wiki.Id, TenantTypeIds.Instance().Wiki(), tags, currentUser.UserId, null);
                    knowledgeService.AddKnowledge(wiki.Id, TenantTypeIds.Instance().Wiki(), kbId);
                }
            }

            // On success the client gets the new post's Id with isInDetailPage false. On failure
            // it gets a generic failure message.
            if (microblogService.Create(microblog))
            {
                return Json(new
                {
                    success = SystemMessageType.Success,
                    message = "分享成功",
                    id = microblog.Id,
                    isInDetailPage = false
                });
            }
            else
            {
                return Json(new SystemMessageData(SystemMessageType.Failure, "创建失败请联系管理员"));
            }
        }

        /// <summary>
        /// The mobile path always posts to the current user's own stream with the user tenant type.
        /// Attachments come from the files uploaded in the request, not from id lists.
        /// </summary>
        [HttpPost]
        public ActionResult CreateInMobile(string body, IEnumerable<long> noticeUserIds, IEnumerable<long> noticeOrgIds)
        {
            var user = UserContext.CurrentUser;
            var microblog = new MicroblogEntity()
            {
                UserId = user.UserId,
                Author = user.TrueName,
                OwnerId = user.UserId,
                TenantTypeId = TenantTypeIds.Instance().User(),
                PostWay = ClientType.Mobile,
                Body = body,
            };

            // _formatAttachments always returns a JSON string, an empty object when nothing was
            // uploaded, so Attachment is assigned even with no files, unlike Create.
            var attachments = _uploadAttachments();
            microblog.Attachment = _formatAttachments(attachments);

            // Range becomes AtUsers only when at least one user or organization is named.
            // Otherwise Range keeps whatever value the entity starts with.
            if ((noticeUserIds != null && noticeUserIds.Any()) || (noticeOrgIds != null && noticeOrgIds.Any()))
            {
                microblog.Range = ShareRange.AtUsers;
                microblog.NoticeUser = _formatNoticeToObj(noticeUserIds, noticeOrgIds);
            }

            if (microblogService.Create(microblog))
            {
                return Json(new SystemMessageData(SystemMessageType.Success));
            }
            else
            {
                return Json(new SystemMessageData(SystemMessageType.Failure));
            }
        }

        #endregion Create

        #region Forward

        /// <summary>
        /// Loads the post for the forward dialog and checks the view right on the found post.
        /// </summary>
        [HttpGet]
        public ActionResult _Forward(long microblogId)
        {
            var microblog = microblogService.Get(microblogId);
            if (microblog != null && !Authorizer.Instance().Microblog_View(microblogId))
            {
                return this.NoPermissionResult();
            }

            return View(microblog);
        }

        /// <summary>
        /// Builds the forwarding post in the current user's own stream. originalId and forwardedId
        /// link it to the chain, and the comment flags and target user ids are passed to
        /// microblogService.Forward. The reply sets isInDetailPage true.
        /// </summary>
        [HttpPost]
        public JsonResult _Forward(string forwardBody, ShareRange dialogRange, bool isComment = false, bool isCommentOriginal = false, long forwardedId = 0, long originalId = 0, long toUserId = 0, long toOriginalUserId = 0)
        {
            var currentUser = UserContext.CurrentUser;
            var microblog = new MicroblogEntity();
            microblog.Body = string.IsNullOrEmpty(forwardBody) ? "转发微博" : forwardBody;
            microblog.PostWay = ClientType.Browser;
            microblog.Author = currentUser.TrueName;
            microblog.UserId = currentUser.UserId;
            microblog.OwnerId = currentUser.UserId;
            microblog.TenantTypeId = TenantTypeIds.Instance().User();
            microblog.OriginalId = originalId;
            microblog.ForwardedId = forwardedId;
            microblog.Range = dialogRange;

            microblogService.Forward(microblog, isComment, isCommentOriginal, toUserId, toOriginalUserId);
            return Json(new
            {
                success = SystemMessageType.Success,
                message = "转发成功",
                id = microblog.Id,
                isInDetailPage = true
            });
        }

        #endregion

        /// <summary>
        /// The delete right is checked before microblogService.Delete runs.
        /// </summary>
        [HttpPost]
        public JsonResult _DeleteMicroblog(long microblogId)
        {
            if (!Authorizer.Instance().Microblog_Delete(microblogId))
            {
                return this.NoPermissionResult() as JsonResult;
            }
            microblogService.Delete(microblogId);

            return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
        }

        /// <summary>
        /// A missing post returns 404 before any permission check. For a found post, the view also
        /// gets the HTML source link from GetSourceText.
        /// </summary>
        [HttpGet]
        public ActionResult Detail(long microblogId)
        {
            var model = microblogService.Get(microblogId);
            if (model == null)
            {
                return HttpNotFound();
            }

            if (!Authorizer.Instance().Microblog_View(microblogId))
            {
                return this.NoPermissionResult();
            }

            ViewData["sourceText"] = GetSourceText(model);

            return View(model);
        }

        /// <summary>
        /// A topic is a tag. Topics in the user tenant are shown directly, while team topics must
        /// pass a team lookup and a view check.
        /// </summary>
        [HttpGet]
        public ActionResult Topic(long topicId)
        {
            Tag tag = tagService.Get(topicId);
            if (tag == null)
            {
                return HttpNotFound();
            }

            // A tag with no owner is looked up as team 0.
            var ownerId = tag.OwnerId ?? 0;
            var tenantTypeId = tag.TenantTypeId;
            ViewData["tenantTypeId"] = tenantTypeId;

            if (tenantTypeId == TenantTypeIds.Instance().User())
            {
                return View(tag);
            }

            // The team service is chosen by tenant type. A tenant type with no service, or a team
            // that cannot be found, gives 404.
            var service = teamServices.FirstOrDefault(n => n.TenantTypeId == tenantTypeId);
            if (service == null)
            {
                return HttpNotFound();
            }

            var team = service.Get(ownerId);
            if (team == null)
            {
                return HttpNotFound();
            }

            // The team is stored in ViewData before the permission check, but only the successful
            // path renders the view.
            ViewData["team"] = team;

            if (!Authorizer.Instance().Team_View(team))
            {
                return this.NoPermissionResult();
            }

            return View(tag);
        }

        /// <summary>
        /// Renders a post's attachments. A missing post gives empty content instead of 404.
        /// </summary>
        [HttpGet]
        public ActionResult _MicroblogAttachmentShow(long microblogId)
        {
            var microblog = microblogService.Get(microblogId);
            if (microblog == null)
            {
                return Content(string.Empty);
            }

            if (!Authorizer.Instance().Microblog_View(microblogId))
            {
                return this.NoPermissionResult();
            }

            IEnumerable<long> imageIds = null;
            IEnumerable<long> videoIds = null;
            IEnumerable<long> fileIds = null;
            IEnumerable<long> musicIds = null;
            // The out arguments come in the order image, video, music, file, which differs from
            // the order of the local declarations above.
            microblogService.GetAttachments(microblog, out imageIds,
                out videoIds, out musicIds, out fileIds);

            ViewData["imageIds"] = imageIds;
            ViewData["videoIds"] = videoIds;
            ViewData["fileIds"] = fileIds;
            ViewData["musicIds"] = musicIds;

            // A single attachment is preloaded only when the post holds exactly one file and
            // nothing else, or exactly one music item and nothing else. For example, one file plus
            // one image loads nothing. The two conditions exclude each other, so at most one sets
            // firstAttachment.
            if (fileIds != null && fileIds.Count() == 1 && (imageIds == null || imageIds.Count() <= 0) && (videoIds == null || videoIds.Count() <= 0) && (musicIds == null || musicIds.Count() <= 0))
            {
                ViewData["firstAttachment"] = attachmentService.Get(fileIds.First());
            }

            if (musicIds != null && musicIds.Count() == 1 && (imageIds == null || imageIds.Count() <= 0) && (videoIds == null || videoIds.Count() <= 0) && (fileIds == null || fileIds.Count() <= 0))
            {
                ViewData["firstAttachment"] = attachmentService.Get(musicIds.First());
            }

            // Puts the notice user ids and organization names into ViewData for this view.
            _notice(microblog);

            return View(microblog);
        }

        /// <summary>
        /// Pages the posts tagged with the topic, ten per page, starting at page 1.
        /// </summary>
        [HttpGet]
        public ActionResult _MicroblogsUnderTopic(long topicId, int pageIndex = 1)
        {
            var pagingData = microblogService.GetMicroblogsByTagId(topicId, 10, pageIndex);
            ViewData["topicId"] = topicId;

            return View(pagingData);
        }

        /// <summary>
        /// Shows only the first page of five topics for the team.
        /// </summary>
        [HttpGet]
        public PartialViewResult _TopicsInTeam(long teamId, string tenantTypeId)
        {
            var pagingData = tagService.GetTopics(teamId, tenantTypeId, 5, 1);

            return PartialView(pagingData);
        }

        /// <summary>
        /// Loads the team's three newest posts and picks one thumbnail attachment for each. The
        /// priority is image, then video, then music, then file, and the first id of the first
        /// non-empty kind is used. For example, a post with a video and two files maps to its
        /// video. Posts with no attachments get no entry in the dictionary.
        /// </summary>
        public PartialViewResult _MicroblogsInTeam(long teamId, string tenantTypeId)
        {
            var microblogs = microblogService.GetMicroblogsByOwnerId(teamId, tenantTypeId, 3, 1, Search.OrderBy.Desc);
            var attachmentInMicroblogDic = new Dictionary<long, Attachment>();
            foreach (var microblog in microblogs)
            {
                IEnumerable<long> imageIds = null;
                IEnumerable<long> videoIds = null;
                IEnumerable<long> fileIds = null;
                IEnumerable<long> musicIds = null;
                microblogService.GetAttachments(microblog, out imageIds, out videoIds, out musicIds, out fileIds);
                if (imageIds != null && imageIds.Any())
                {
                    var first = attachmentService.Get(imageIds.First());
                    attachmentInMicroblogDic[microblog.Id] = first;
                }
                else if (videoIds != null && videoIds.Any())
                {
                    var first = attachmentService.Get(videoIds.First());
                    attachmentInMicroblogDic[microblog.Id] = first;
                }
                else if (musicIds != null && musicIds.Any())
                {
                    var first = attachmentService.Get(musicIds.First());
                    attachmentInMicroblogDic[microblog.Id] = first;
                }
                else if (fileIds != null && fileIds.Any())
                {
                    var first = attachmentService.Get(fileIds.First());
                    attachmentInMicroblogDic[microblog.Id] = first;
                }
            }
            ViewData["attachmentInMicroblogDic"] = attachmentInMicroblogDic;

            return PartialView(microblogs);
        }

        [Widget("ShareTabButtonForUserProfile", "用户详情页的分享按钮")]
        public ActionResult _UserShareTabButton(long ownerId)
        {
            ViewData["ownerId"] = ownerId;
            return View();
        }

        /// <summary>
        /// Only passes ownerId to the view. The list itself is loaded by _UserShareActivitiesList.
        /// </summary>
        public ActionResult _UserShareActivities(long ownerId)
        {
            ViewData["ownerId"] = ownerId;
            return View();
        }

        /// <summary>
        /// Lists the user-tenant posts of ownerId, newest first, ten per page.
        /// </summary>
        public ActionResult _UserShareActivitiesList(long ownerId, int pageIndex = 1)
        {
            var pagingData = microblogService.GetMicroblogsByOwnerId(ownerId, TenantTypeIds.Instance().User(), 10, pageIndex, Search.OrderBy.Desc);
            return View(pagingData);
        }

        /// <summary>
        /// Activity widget for a post. A missing or hidden post gives EmptyResult, so the widget
        /// renders nothing instead of an error.
        /// </summary>
        [Widget("CreateMicroblog", "创建分享动态")]
        public ActionResult _CreateMicroblogActivity(long sourceId)
        {
            var model = microblogService.Get(sourceId);
            if (model == null)
            {
                return new EmptyResult();
            }

            if (!Authorizer.Instance().Microblog_View(model.Id))
            {
                return new EmptyResult();
            }

            ViewData["sourceText"] = GetSourceText(model);

            return PartialView("_CreateActivity", model);
        }

        /// <summary>
        /// _notice puts the notice data into this controller's ViewData first, and the delegated
        /// call adds to the same ViewData. That is how the activity view receives both. The post is
        /// loaded twice as a result.
        /// </summary>
        [Widget("CreateNotice", "创建通知动态")]
        public ActionResult _CreateNoticeActivity(long sourceId)
        {
            var microblog = microblogService.Get(sourceId);
            if (microblog != null)
            {
                _notice(microblog);
            }

            return this._CreateMicroblogActivity(sourceId);
        }

        /// <summary>
        /// Returns an empty string for a null post or a user-tenant post. Organization posts link
        /// to the organization's "teamActivities" page. Other tenants use the name and URL from
        /// tenantTypeService. In both cases the tooltip holds the HTML-encoded full name and the
        /// link text holds the name trimmed with StringUtility.Trim at 10. The result is raw HTML
        /// for the view.
        /// </summary>
        private string GetSourceText(MicroblogEntity microblog)
        {
            var sourceText = string.Empty;
            if (microblog != null && microblog.TenantTypeId != TenantTypeIds.Instance().User())
            {
                if (microblog.TenantTypeId == TenantTypeIds.Instance().Organization())
                {
                    var org = organizationService.Get(microblog.OwnerId);
                    if (org != null)
                    {
                        sourceText = string.Format("来自[<a href=\"{0}\" title=\"{1}\">{2}</a>]", SiteUrls.Instance().OrganizationHome(org.Id, "teamActivities"), HttpUtility.HtmlEncode(org.Name), HttpUtility.HtmlEncode(StringUtility.Trim(org.Name, 10)));
                    }
                    else
                    {
                        // An organization that no longer exists gives no source text instead of a
                        // broken link.
                        sourceText = string.Empty;
                    }
                }
                else
                {
                    var tenantType = tenantTypeService.GetTenantTypeName(microblog.TenantTypeId);
                    var tenantName = tenantTypeService.GetTenantName(microblog.TenantTypeId, microblog.OwnerId);
                    var tenantUrl = tenantTypeService.GetTenantUrl(microblog.TenantTypeId, microblog.OwnerId);
                    // A tenant with no name gives no source text.
                    if (!string.IsNullOrEmpty(tenantName))
                    {
                        sourceText = string.Format("来自{0}[<a href=\"{1}\" title=\"{2}\">{3}</a>]", tenantType, tenantUrl, HttpUtility.HtmlEncode(tenantName), HttpUtility.HtmlEncode(StringUtility.Trim(tenantName, 10)));
                    }
                    else
                    {
                        sourceText = string.Empty;
                    }
                }
            }

            return sourceText;
        }

        /// <summary>
        /// Renders a favorited post with the same _CreateActivity view as the activity widget, as a
        /// full view instead of a partial one. A missing or hidden post renders nothing.
        /// </summary>
        [Widget("MicroblogFavorite", "分享的收藏")]
        public ActionResult MicroblogFavorite(long referenceId)
        {
            var model = microblogService.Get(referenceId);
            if (model == null)
            {
                return new EmptyResult();
            }

            if (!Authorizer.Instance().Microblog_View(model.Id))
            {
                return new EmptyResult();
            }

            ViewData["sourceText"] = GetSourceText(model);

            return View("_CreateActivity", model);
        }

        /// <summary>
        /// Notice favorites reuse the post rendering without calling _notice, so their view gets no
        /// notice user or organization data.
        /// </summary>
        [Widget("NoticeFavorite", "通知的收藏")]
        public ActionResult NoticeFavorite(long referenceId)
        {
            return MicroblogFavorite(referenceId);
        }

        [Widget("Mobile_Create_Sharing", "手机端分享操作")]
        public ActionResult MobileCreateSharing()
        {
            return View("_MobileCreateSharing");
        }

        #region Share and Forward link

        /// <summary>
        /// Share button widget. It passes its arguments to the view as given, unlike _Create, which
        /// decodes content. The owner is stored under "teamId" here.
        /// </summary>
        [Widget("Operation_Share", "分享操作")]
        public ActionResult Operation_Share(
            string tenantTypeId = null, long? teamId = null, long? objectId = null,
            string content = null, bool isInModal = false, string sourceTenantTypeId = null,
            string callback = null, string displayStyle = "icon", bool showSeparator = false)
        {
            ViewData["tenantTypeId"] = tenantTypeId;
            ViewData["teamId"] = teamId;
            ViewData["objectId"] = objectId;
            ViewData["content"] = content;
            ViewData["isInModal"] = isInModal;
            ViewData["sourceTenantTypeId"] = sourceTenantTypeId;
            ViewData["callback"] = callback;
            ViewData["displayStyle"] = displayStyle;
            ViewData["showSeparator"] = showSeparator;

            return View();
        }

        /// <summary>
        /// Forward button widget. The forward count is passed in by the caller for display and is
        /// not read from the post.
        /// </summary>
        [Widget("Operation_Forward", "转发操作")]
        public ActionResult Operation_Forward(long microblogId, int forwardedCount, bool toShareDetail = false)
        {
            ViewData["microblogId"] = microblogId;
            ViewData["forwardedCount"] = forwardedCount;
            ViewData["toShareDetail"] = toShareDetail;

            return View();
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// Uploads every file in the request for the current user and keeps only the uploads that
        /// return an attachment. With no files, the result is an empty list.
        /// </summary>
        private IEnumerable<Attachment> _uploadAttachments()
        {
            var attachments = new List<Attachment>();
            var files = Request.Files.AllKeys;
            if (files != null && files.Any())
            {
                var user = UserContext.CurrentUser;
                foreach (var fileKey in files)
                {
                    HttpPostedFileBase file = Request.Files[fileKey];
                    var att = attachmentService.Upload(user.UserId, file);
                    if (att != null)
                    {
                        attachments.Add(att);
                    }
                }
            }

            return attachments;
        }

        /// <summary>
        /// Sorts uploaded attachments by media type: Audio goes to "music", Video to "video", Image
        /// to "image", and everything else to "file". For example, one photo and one document give
        /// {"image":[id1],"file":[id2]}. Empty kinds are left out.
        /// </summary>
        private string _formatAttachments(IEnumerable<Attachment> attachments)
        {
            var imageIds = new List<long>(); // 本地图片
            var videoIds = new List<long>(); // 本地视频
            var fileIds = new List<long>(); // 文件
            var musicIds = new List<long>();
            Dictionary<string, IEnumerable<long>> dic = new Dictionary<string, IEnumerable<long>>();
            if (attachments != null)
            {
                foreach (var att in attachments)
                {
                    switch (att.MediaType)
                    {
                        case MediaType.Audio:
                            musicIds.Add(att.Id);
                            break;

                        case MediaType.Video:
                            videoIds.Add(att.Id);
                            break;

                        case MediaType.Image:
                            imageIds.Add(att.Id);
                            break;

                        default:
                            fileIds.Add(att.Id);
                            break;
                    }
                }
            }

            if (musicIds.Any())
                dic.Add("music", musicIds);
            if (videoIds.Any())
                dic.Add("video", videoIds);
            if (imageIds.Any())
                dic.Add("image", imageIds);
            if (fileIds.Any())
                dic.Add("file", fileIds);

            return System.Web.Helpers.Json.Encode(dic);
        }

        /// <summary>
        /// Encodes the notice targets with the same keys that Create writes. Null or empty inputs
        /// are left out, so with no targets the result is an empty object.
        /// </summary>
        private string _formatNoticeToObj(IEnumerable<long> userIds, IEnumerable<long> orgIds)
        {
            Dictionary<string, IEnumerable<long>> dic = new Dictionary<string, IEnumerable<long>>();

            if (userIds != null && userIds.Any())
                dic.Add("user", userIds);
            if (orgIds != null && orgIds.Any())
                dic.Add("organization", orgIds);

            return System.Web.Helpers.Json.Encode(dic);
        }

        /// <summary>
        /// Decodes a post's NoticeUser JSON through bodyProcessor. User ids go to the view as they
        /// are, and organization ids are turned into names. Organizations that cannot be found are
        /// dropped. A repeated organization id makes Dictionary.Add throw.
        /// </summary>
        private void _notice(MicroblogEntity microblog)
        {
            // These starting lists are replaced by the out arguments of GetAtOrNoticeIds.
            var userIds = new List<long>();
            var organizationIds = new List<long>();

            bodyProcessor.GetAtOrNoticeIds(microblog.NoticeUser, out userIds, out organizationIds);

            ViewData["userIds"] = userIds;

            var organizationDic = new Dictionary<long, string>();
            foreach (var oId in organizationIds)
            {
                var organization = organizationService.Get(oId);
                if (organization != null)
                {
                    organizationDic.Add(oId, organization.Name);
                }
            }

            ViewData["organizationDic"] = organizationDic;
        }

        #endregion
    }
}
