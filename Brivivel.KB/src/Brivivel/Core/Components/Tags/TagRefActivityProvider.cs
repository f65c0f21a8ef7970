/*
 * Turns an activity about a tag reference into view data for the mobile activity feed.
 * GetActivityData loads the tag reference named by the activity's source id. It passes the
 * reference to GetWikiData or GetAttachmentData, depending on what kind of item was tagged, and
 * wraps the result with the actor, time, favorite, support and comment data for the same source.
 * The services are read from public settable properties, which have to be set before
 * GetActivityData runs.
 */
using Brivivel.Core.Components.Activities;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.Components.Attitudes;
using Brivivel.Core;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Search;
using Brivivel.Core.Components.Favorites;
using Brivivel.Core.Components.Comments;
using Brivivel.Core.Components.Users;
using System.Collections.Generic;
using Brivivel.Core.Components.Wikies;
using Brivivel.Core.Components.Attachments;
using Brivivel.KB.Extensions;

namespace Brivivel.Core.Components.Tags
{
    public class TagRefActivityProvider : IActivityProvider
    {
        public WikiService wikiService { get; set; }
        public UserService userService { get; set; }
        public AttitudeService attitudeService { get; set; }
        public FavoriteService favoriteService { get; set; }
        public KnowledgeService knowledgeService { get; set; }
        public CommentService commentService { get; set; }
        public AttachmentService attachmentService { get; set; }
        public TagService tagService { get; set; }

        public string TenantTypeId { get { return TenantTypeIds.Instance().TagReference(); } }

        /// <summary>
        /// No template path is supplied here, unlike the wiki and attachment providers, which point
        /// at the area's script template.
        /// </summary>
        public string TemplatePath { get { return string.Empty; } }

        public KeyValuePair<long, object> GetActivityData(Activity activity)
        {
            var tagRef = tagService.GetTagReference(activity.SourceId);
            object content = null;
            // Only wiki and attachment references produce content. Any other referenced type
            // leaves Content null, and the rest of the entry is still built.
            if (tagRef.ReferenceTenantTypeId == TenantTypeIds.Instance().Wiki())
            {
                content = GetWikiData(tagRef);
            }
            else if (tagRef.ReferenceTenantTypeId == TenantTypeIds.Instance().Attachment())
            {
                content = GetAttachmentData(tagRef);
            }
            var currentUser = UserContext.CurrentUser;
            var viewData = new
            {
                ActivityKey = activity.ActivityItemKey,
                AddTime = activity.LastModified.ToFriendlyDate(),
                User = MobileViewModelAdapter.GetUserViewModel(activity.UserId),
                favorite = MobileViewModelAdapter.GetFavoriteItemViewModel(currentUser.UserId, activity.SourceId, activity.SourceTenantTypeId, FavoriteItemKeys.Instance.WikiFavorite()),
                behavor = attitudeService.GetSupportData(currentUser.UserId, activity.SourceId, activity.SourceTenantTypeId, activity.UserId),
                Comments = MobileViewModelAdapter.GetCommentListModel(activity.SourceId, activity.SourceTenantTypeId, OrderBy.ByCommentNumDesc),
                Content = content
            };
            // The pair is keyed by the activity id, so each view object can be matched back to its
            // activity.
            return new KeyValuePair<long, object>(activity.Id, viewData);
        }

        private object GetWikiData(TagReference tagRef)
        {
            var wiki = wikiService.Get(tagRef.ReferenceId);
            // The tag shown is the reference's own tag, not a knowledge base as in the wiki and
            // attachment activity providers.
            var viewModel = new
            {
                wiki.Id,
                wiki.Name,
                Summary = wiki.Summary,
                DetailURI = SiteUrls.Instance().MobileWikiDetailData(wiki.Id),
                CommentURI = SiteUrls.Instance()._CreateComment(wiki.Id, TenantTypeIds.Instance().Wiki(), wiki.UserCreated),
                DeleteURI = SiteUrls.Instance()._WikiDelete(wiki.Id),
                Tag = new { TagId = tagRef.TagId, TagName = tagRef.TagName },
            };
            return viewModel;

        }

        private object GetAttachmentData(TagReference tagRef)
        {
            var attachment = attachmentService.Get(tagRef.ReferenceId);
            // The attachment view is built entirely by the shared mobile adapter, and no tag is
            // added to it here.
            var viewModel = MobileViewModelAdapter.GetAttachmentViewModel(attachment);
            return viewModel;
        }
    }
}
