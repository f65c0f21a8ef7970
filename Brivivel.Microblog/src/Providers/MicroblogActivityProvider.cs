/*
 * Turns a microblog activity into an anonymous object for the activity feed, keyed by the activity
 * id. GetActivityData loads the entry named by the activity's SourceId and builds its display data
 * with _getMicroblogData. It does the same for the original when the entry is a forward, then adds
 * per-viewer favorite and attitude data and the comment list. The services are public settable
 * properties and must be assigned before use, and a current user is expected in UserContext.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Activities;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Attitudes;
using Brivivel.Core.Components.Comments;
using Brivivel.Core.Components.Favorites;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Data;
using Brivivel.Core.TenantTypes;
using Brivivel.Microblog.Extensions;
using Brivivel.Microblog.Services;
using System.Collections.Generic;
using System.Linq;
using Brivivel.Microblog.Models;

namespace Brivivel.Microblog.Providers
{
    public class MicroblogActivityProvider : IActivityProvider
    {
        public MicroblogService microblogService { get; set; }
        public AttachmentService attachmentService { get; set; }
        public OrganizationService organizationService { get; set; }
        public UserService userService { get; set; }
        public CommentService commentService { get; set; }
        public AttitudeService attitudeService { get; set; }
        public FavoriteService favoriteService { get; set; }
        public AtUserBodyProcessor bodyProcessor { get; set; }

        public string TenantTypeId
        {
            get { return TenantTypeIds.Instance().Microblog(); }
        }

        public string TemplatePath
        {
            // Resolves to ~/Applications/<Area>/Scripts/AcitivityTemplate.js, where the area comes
            // from RouteRegistration.Area.
            get { return string.Concat("~/Applications/", RouteRegistration.Area, "/Scripts/AcitivityTemplate.js"); }
        }

        public KeyValuePair<long, object> GetActivityData(Activity activity)
        {
            MicroblogEntity microblog = microblogService.Get(activity.SourceId);

            var sourceData = _getMicroblogData(microblog);
            object originalSourceData = null;

            // A positive OriginalId marks a forward. If the original can no longer be loaded, a
            // placeholder object carrying a deleted message is sent instead, so originalMicroblog
            // is set for every forward and stays null only for non-forwards.
            if (microblog.OriginalId > 0)
            {
                var orginalMicroblog = microblog.OriginalMicroblog();
                if (orginalMicroblog != null)
                {
                    originalSourceData = _getMicroblogData(orginalMicroblog);
                }
                else
                {
                    originalSourceData = new { deleted = "抱歉，此分享已被原作者删除" };
                }
            }

            // Favorite and attitude data are looked up for the viewing user. The user view model
            // and the last attitude argument use the activity's author instead.
            var user = UserContext.CurrentUser;
            object result = new
            {
                activityItemKey = activity.ActivityItemKey,
                user = MobileViewModelAdapter.GetUserViewModel(activity.UserId),
                addTime = activity.LastModified.ToFriendlyDate(),
                favorite = MobileViewModelAdapter.GetFavoriteItemViewModel(user.UserId, activity.SourceId, activity.SourceTenantTypeId, FavoriteItemKeys.Instance.MicroblogFavorite()),
                attitude = attitudeService.GetSupportData(user.UserId, activity.SourceId, activity.SourceTenantTypeId, activity.UserId),
                comments = MobileViewModelAdapter.GetCommentListModel(microblog.Id, TenantTypeIds.Instance().Microblog()),
                microblog = sourceData,
                originalMicroblog = originalSourceData
            };

            return new KeyValuePair<long, object>(activity.Id, result);
        }

        private object _getMicroblogData(MicroblogEntity microblog)
        {
            IEnumerable<long> imageIds = null, videoIds = null, audioIds = null, fileIds = null;
            microblogService.GetAttachments(microblog, out imageIds, out videoIds, out audioIds, out fileIds);
            List<long> userIds, organizationIds;
            bodyProcessor.GetAtOrNoticeIds(microblog.NoticeUser, out userIds, out organizationIds);
            // Attachment ids are split by media type, and the @-mentioned users and organizations
            // are read from NoticeUser. forwardUrl always names the original first: entry 7
            // forwarding original 3 gives _ForwardMicroblog(3, 7), while an original entry 5 gives
            // _ForwardMicroblog(5, 5).
            return new
            {
                weboId = microblog.Id,
                body = microblog.GetResolvedBody(),
                user = MobileViewModelAdapter.GetUserViewModel(microblog.UserId),
                imageAttachments = MobileViewModelAdapter.GetAttachmentListModel(imageIds),
                videoAttachments = MobileViewModelAdapter.GetAttachmentListModel(videoIds),
                audioAttachments = MobileViewModelAdapter.GetAttachmentListModel(audioIds),
                fileAttachments = MobileViewModelAdapter.GetAttachmentListModel(fileIds),
                organizations = organizationService.GetOrganizationData(organizationIds),
                users = MobileViewModelAdapter.GetUserViewModel(userIds),
                sourceText = microblog.GetSourceText(),
                forwardUrl = SiteUrls.Instance()._ForwardMicroblog(microblog.OriginalId > 0 ? microblog.OriginalId : microblog.Id, microblog.Id),
                createCommentUrl = SiteUrls.Instance()._CreateComment(microblog.Id, TenantTypeIds.Instance().Microblog(), microblog.UserId),
                deleteMicroblogUrl = SiteUrls.Instance()._DeleteMicroblog(microblog.Id)
            };
        }
    }
}
