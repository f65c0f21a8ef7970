/*
 * Builds the client-side data for one vote activity, which the script at TemplatePath renders. It
 * loads the vote by the activity's SourceId, then its attachments, visibility lists and comments,
 * and whether the current user has voted. It returns all of this as an anonymous object keyed by
 * the activity id.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Activities;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Attitudes;
using Brivivel.Core.Components.Comments;
using Brivivel.Core.Components.Favorites;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.Data;
using Brivivel.Vote.Extensions;
using Brivivel.Vote.Models;
using Brivivel.Vote.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Brivivel.Core.Hubs;

namespace Brivivel.Vote.Providers
{
    public class VoteActivityProvider : IActivityProvider
    {
        /// <summary>
        /// Property-injected services; GetActivityData uses them without null checks.
        /// </summary>
        public VoteService voteService { get; set; }
        public UserService userService { get; set; }
        public CommentService commentService { get; set; }
        public AttitudeService attitudeService { get; set; }
        public FavoriteService favoriteService { get; set; }
        public AttachmentService attachmentService { get; set; }
        public OrganizationService organizationService { get; set; }
        public AtUserBodyProcessor bodyProcessor { get; set; }

        public string TenantTypeId
        {
            get { return TenantTypeIds.Instance().Vote(); }
        }

        public string TemplatePath
        {
            get { return "~/Applications/" + RouteRegistration.Area + "/Scripts/AcitivityTemplate.js"; }
        }

        public KeyValuePair<long, object> GetActivityData(Activity activity)
        {
            // A vote that is missing or already deleted is not checked for here. Later member
            // access on it would throw.
            var vote = voteService.Get(activity.SourceId);
            // The current user is needed both for the voted flag and for the favorite state.
            var user = UserContext.CurrentUser;

            IEnumerable<long> pictureAttachmentIds = null, fileAttachmentIds = null, imageAttachmentIds = null, videoAttachmentIds = null;
            // Splits the vote's attachments into four id lists, one per attachment kind.
            voteService.GetAttachments(vote, out pictureAttachmentIds, out fileAttachmentIds, out imageAttachmentIds,out videoAttachmentIds);
            List<long> visibleUserIds, visibleOrganizationIds;
            // Uses the same parsing as the event module: mentioned user ids feed vote_visible, and
            // organization ids feed receivers.
            bodyProcessor.GetAtOrNoticeIds(vote.VoteVisible, out visibleUserIds, out visibleOrganizationIds);
            bool voted = false;
            // voted stays false when nobody has voted yet, or when the voter list is null.
            var voterIds = voteService.GetVorterIds(vote.Id);
            if (voterIds != null && voterIds.Any())
            {
                voted = voterIds.Contains(user.UserId);
            }
            // The property names here form the contract with the template script, so renaming one
            // breaks rendering.
            var data = new
            {
                key = activity.ActivityItemKey,
                user = MobileViewModelAdapter.GetUserViewModel(activity.UserId),
                date = activity.LastModified.ToFriendlyDate(),
                favorite = MobileViewModelAdapter.GetFavoriteItemViewModel(user.UserId, activity.SourceId, activity.SourceTenantTypeId, FavorteItemKeysExtensions.VoteFavorite(FavoriteItemKeys.Instance)),
                comments = MobileViewModelAdapter.GetCommentListModel(vote.Id, TenantTypeIds.Instance().Vote()),
                outline = new
                {
                    id = vote.Id,
                    title = vote.Title,
                    body = vote.GetResolveBody(),
                    picture_attachments = MobileViewModelAdapter.GetAttachmentListModel(pictureAttachmentIds),
                    file_attachments = MobileViewModelAdapter.GetAttachmentListModel(fileAttachmentIds),
                    image_attachments = MobileViewModelAdapter.GetAttachmentListModel(imageAttachmentIds),
                    video_attachments = MobileViewModelAdapter.GetAttachmentListModel(videoAttachmentIds),
                    expired_time = vote.DateExpired.ToFriendlyDate(),
                    vote_visible = MobileViewModelAdapter.GetUserViewModel(visibleUserIds),
                    receivers = organizationService.GetOrganizationData(visibleOrganizationIds),
                    visibleText = vote.GetVisibleText(),
                    resultVisible = vote.ResultVisible,
                    anonymous = vote.IsAnonymous,
                    count = vote.Count,
                    voted = voted,
                    createCommentUrl = SiteUrls.Instance()._CreateComment(vote.Id, TenantTypeIds.Instance().Vote(), vote.UserId),
                    deleteUrl = SiteUrls.Instance().DeleteVote(vote.Id),
                    options =
                        vote.Options.Select(vo => new { id = vo.Id, item = vo.Item, count = vo.Count }),
                    allselectedResultsCount = vote.Options.Sum(vo=>vo.Count)
                }
            };
            // Keyed by the activity id, not the vote id, so the caller can match the data to its
            // feed entry.
            return new KeyValuePair<long, object>(activity.Id, data);
        }
    }
}
