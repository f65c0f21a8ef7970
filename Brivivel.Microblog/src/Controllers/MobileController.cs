/*
 * Returns one microblog as JSON for GET requests, with the post it forwards nested beside it.
 * DetailData first checks that the post exists, then that it may be viewed, and then builds the
 * model. If OriginalId is positive it also builds a model for the original post. _getDetailModel
 * gathers the body, the publisher, attachments split into images, documents, videos and other
 * files, comments in ascending order, notice targets and action URLs. The services are public
 * settable properties, so they are filled in from outside before an action runs.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using Brivivel.Core;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Comments;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Data;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.TenantTypes;
using Brivivel.Microblog.Extensions;
using Brivivel.Microblog.Models;
using Brivivel.Microblog.Services;
using Brivivel.Search;

namespace Brivivel.Microblog.Controllers
{
    [UserAuthorize]
    public class MobileController : Controller
    {
        public OrganizationService organizationService { get; set; }

        public AttachmentService attachmentService { get; set; }

        public MicroblogService microblogService { get; set; }

        public CommentService commentService { get; set; }

        public UserService userService { get; set; }

        public AtUserBodyProcessor bodyProcessor { get; set; }

        public ActionResult DetailData(long microblogId)
        {
            var microblog = microblogService.Get(microblogId);
            // Checked before the permission call because Microblog_View reads the fetched entity's
            // fields without testing for null.
            if (microblog == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "找不到相关的分享"), JsonRequestBehavior.AllowGet);
            }

            if (!Authorizer.Instance().Microblog_View(microblogId))
            {
                return this.NoPermissionResult();
            }

            var microblogModel = _getDetailModel(microblog);

            object originalMicroblogModel = null;
            // An OriginalId above zero marks a forward; otherwise OriginalMicroblog stays null in
            // the JSON.
            if (microblog.OriginalId > 0)
            {
                var originalMicroblog = microblog.OriginalMicroblog();
                if (originalMicroblog != null)
                {
                    originalMicroblogModel = _getDetailModel(originalMicroblog);
                }
                else
                {
                    // When the original of a forward no longer loads, a message object takes the
                    // model's place, so clients must tell the two shapes apart.
                    originalMicroblogModel = new { Message = "抱歉，此分享已被原作者删除" };
                }
            }

            var result = new
            {
                Microblog = microblogModel,
                OriginalMicroblog = originalMicroblogModel
            };

            return Json(result, JsonRequestBehavior.AllowGet);
        }

        private object _getDetailModel(MicroblogEntity microblog)
        {
            IEnumerable<long> imageIds, documentIds, videoIds, otherFileIds;
            microblogService.GetAttachments(microblog, out imageIds, out documentIds, out videoIds, out otherFileIds);
            List<long> atUserIds, noticeUserIds;
            // NoticeUser is split into two id lists: atUserIds become NoticeUsers, and
            // noticeUserIds are resolved as organizations into NoticeTeams.
            bodyProcessor.GetAtOrNoticeIds(microblog.NoticeUser, out atUserIds, out noticeUserIds);

            // ForwardUrl always targets the root post: a post 7 that forwards post 3 gives
            // _ForwardMicroblog(3, 7), while a plain post 5 gives (5, 5). Every URL is produced
            // whether or not the viewer may use it.
            var model = new
            {
                Id = microblog.Id,
                Body = microblog.GetResolvedBody(),
                Publisher = MobileViewModelAdapter.GetUserViewModel(microblog.UserId),
                AttachmentImageList = MobileViewModelAdapter.GetAttachmentListModel(imageIds),
                AttachmentDocumentList = MobileViewModelAdapter.GetAttachmentListModel(documentIds),
                AttachmentVideoList = MobileViewModelAdapter.GetAttachmentListModel(videoIds),
                AttachmentOtherFileList = MobileViewModelAdapter.GetAttachmentListModel(otherFileIds),
                Comments = MobileViewModelAdapter.GetCommentListModel(microblog.Id, TenantTypeIds.Instance().Microblog(), OrderBy.Ascending),
                NoticeTeams = organizationService.GetOrganizationData(noticeUserIds),
                NoticeUsers = MobileViewModelAdapter.GetUserViewModel(atUserIds),

                Source = microblog.GetSourceText(),
                ForwardUrl = SiteUrls.Instance()._ForwardMicroblog(microblog.OriginalId > 0 ? microblog.OriginalId : microblog.Id, microblog.Id),
                CreateCommentUrl = SiteUrls.Instance()._CreateComment(microblog.Id, TenantTypeIds.Instance().Microblog(), microblog.UserId),
                DeleteMicroblogUrl = SiteUrls.Instance()._DeleteMicroblog(microblog.Id)
            };
            return model;
        }
    }
}
