/*
 * Turns microblog events on the event bus into activity-feed entries and push messages. Three
 * handlers subscribe to the same After event, and each picks its case by operation type:
 * Microblog_Create handles ordinary posts, Notice_Create handles posts with notice users, and
 * Microblog_Delete removes a deleted post's activities. Each create handler builds one Activity,
 * generates it for a computed set of user ids and pushes it to them. It then clones the activity
 * for each mentioned organization and its child organizations, so the post also lands in those
 * team feeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Hubs;
using Brivivel.Events;
using Brivivel.Microblog.Extensions;
using Brivivel.Microblog.Models;
using Brivivel.Core.Components.Activities;
using Brivivel.Core.Data;
using Brivivel.Core.Components.Following;
using Brivivel.Core.Components.Organizations;
using TenantTypeIdsExtensions = Brivivel.Microblog.Extensions.TenantTypeIdsExtensions;

namespace Brivivel.Microblog.EventModules
{
    public class MicroblogActivityEventModule : IEventModule
    {
        /// <summary>
        /// These services must be set before any handler fires, because the handlers call them
        /// without null checks.
        /// </summary>
        public ActivityService activityService { get; set; }
        public OrganizationService organizationService { get; set; }
        public FollowService followService { get; set; }
        public AtUserBodyProcessor bodyProcessor { get; set; }
        public UserService userService { get; set; }

        /// <summary>
        /// A single create reaches exactly one of the two create handlers, since one returns when
        /// NoticeUser is empty and the other when it is not.
        /// </summary>
        public void RegisterEventHandler()
        {
            EventBus<MicroblogEntity>.Instance().After += new CommonEventHandler<MicroblogEntity, CommonEventArgs>(Microblog_Create);
            EventBus<MicroblogEntity>.Instance().After += new CommonEventHandler<MicroblogEntity, CommonEventArgs>(Notice_Create);
            EventBus<MicroblogEntity>.Instance().After += new CommonEventHandler<MicroblogEntity, CommonEventArgs>(Microblog_Delete);
        }



        private void Microblog_Create(MicroblogEntity microblog, CommonEventArgs eventArgs)
        {
            // Posts with notice users belong to Notice_Create, so they do not also produce a share
            // activity here.
            if (!string.IsNullOrEmpty(microblog.NoticeUser))
            {
                return;
            }

            if (eventArgs.EventOperationType != EventOperationType.Instance().Create())
                return;

            // OwnerType comes from the post's tenant type, so a post owned by a team or
            // organization keeps that owner.
            Activity activity = new Activity
            {
                ApplicationId = 0,
                SourceId = microblog.Id,
                SourceTenantTypeId = TenantTypeIdsExtensions.Microblog(Core.TenantTypes.TenantTypeIds.Instance()),
                UserId = microblog.UserId,
                OwnerId = microblog.OwnerId,
                OwnerType = microblog.TenantTypeId,
                ActivityItemKey = ActivityItemKeysExtensions.CreateMicroblog(Core.Components.Activities.ActivityItemKeys.Instance())
            };

            // Site-wide posts go into the site box and are generated with a null user list. They
            // are then pushed under the user tenant type with owner id 0, and none of the @,
            // follower or organization handling below runs for them.
            if (microblog.Range == ShareRange.AllUsers)
            {
                activity.IsInSiteBox = true;
                this.activityService.Generate(activity, null);
                //推送消息
                ActivityMessenger.SendNewActivitiesNoticeToTeam(
                    Core.Components.Users.TenantTypeIdsExtensions.User(Core.TenantTypes.TenantTypeIds.Instance()),
                    activity.SourceTenantTypeId, activity.ActivityItemKey, 0, activity.UserId);
                return;
            }

            // The author is always in the list, so their own feed gets the entry.
            var userIds = new List<long> { microblog.UserId };

            List<long> notices;
            List<long> atUserIds;
            // AtUser is split into user ids and organization ids; either list may come back null,
            // which the checks below allow for.
            bodyProcessor.GetAtOrNoticeIds(microblog.AtUser, out atUserIds, out notices);
            if (atUserIds != null && atUserIds.Any())
            {
                userIds.AddRange(atUserIds);
            }

            // Followers are added only when the post is shared with followers and owned by a user.
            // For example, author 5 mentioning user 7, with followers 7 and 9, gives [5, 7, 7, 9],
            // which Distinct turns into [5, 7, 9].
            if (microblog.Range == ShareRange.Followers && microblog.TenantTypeId == Core.Components.Users.TenantTypeIdsExtensions.User(Core.TenantTypes.TenantTypeIds.Instance()))
            {
                var followers =
                    this.followService.GetFollower(microblog.UserId)
                        .Select(n => n.UserId);
                userIds.AddRange(followers);
            }

            userIds = userIds.Distinct().ToList();

            // Unlike the site-wide case, Generate receives the deduplicated user list here.
            this.activityService.Generate(activity, userIds);

            //推送消息
            ActivityMessenger.SendNewActivitiesNoticeToUser(
               userIds,
                Core.Components.Users.TenantTypeIdsExtensions.User(Core.TenantTypes.TenantTypeIds.Instance()), activity.SourceTenantTypeId,
                activity.ActivityItemKey, 0, activity.UserId);

            //如果是团队或者组织，搜索团队或者组织的成员
            if (activity.OwnerType != Core.Components.Users.TenantTypeIdsExtensions.User(Core.TenantTypes.TenantTypeIds.Instance()))
            {
                //发布到团队的消息。
                ActivityMessenger.SendNewActivitiesNoticeToTeam(
                    activity.OwnerType,
                    activity.SourceTenantTypeId, activity.ActivityItemKey, activity.OwnerId, activity.UserId);

                // For a team or organization owner, members already in userIds are excluded, so
                // nobody gets the same push twice.
                var members = this.userService.GetTeamMembers(activity.OwnerId);
                ActivityMessenger.SendNewActivitiesNoticeToUser(
                    members.Select(n => n.UserId)
                        .Except(userIds),
                    activity.OwnerType,
                    activity.SourceTenantTypeId,
                    activity.ActivityItemKey,
                    0, activity.UserId);
            }
            // With no organization mentions, the work ends here.
            if (notices == null || !notices.Any())
            {
                return;
            }
            notices = notices.Distinct().ToList();

            // Gets resolves the distinct ids to organizations, and the loop below appends the
            // children of each one as returned by GetChildOrganizations.
            var atOrgs = this.organizationService.Gets(notices.Distinct()).ToList();
            //搜索子组织
            //webAt 消息通知，只限组织列表中的组织及其下属子组织成员可见
            var containOrgs = new List<Organization>();
            containOrgs.AddRange(atOrgs);

            foreach (var org in atOrgs)
            {
                var childOrgs = this.organizationService.GetChildOrganizations(org, false, true, null);
                if (childOrgs != null && childOrgs.Any())
                {
                    containOrgs.AddRange(childOrgs);
                }
            }
            // The owning organization is dropped because the activity above already has it as
            // owner. An organization with the same id but another tenant type is kept.
            containOrgs =
                containOrgs.Where(n => n.TenantTypeId != activity.OwnerType || n.Id != activity.OwnerId)
                    .ToList();

            foreach (var org in containOrgs)
            {
                // Each copy keeps the source and author but is re-owned by the organization, so
                // every collected organization gets its own feed entry and team push. Its members
                // are pushed to unless they were already in userIds.
                Activity a = activity.Clone();
                a.OwnerId = org.Id;
                a.OwnerType = Core.Components.Organizations.TenantTypeIdsExtensions.Organization(Core.TenantTypes.TenantTypeIds.Instance());
                this.activityService.Generate(a, null);
                ActivityMessenger.SendNewActivitiesNoticeToTeam(
                      a.OwnerType,
                        a.SourceTenantTypeId, a.ActivityItemKey, a.OwnerId, activity.UserId);

                var members = this.userService.GetTeamMembers(org.Id);
                ActivityMessenger.SendNewActivitiesNoticeToUser(
                    members.Select(n => n.UserId)
                        .Except(userIds),
                    a.OwnerType,
                    a.SourceTenantTypeId,
                    a.ActivityItemKey,
                    0, a.UserId);
            }

        }
        /// <summary>
        /// Deletes the activities tied to this post id under the microblog tenant type; other
        /// operation types pass through with no effect.
        /// </summary>
        private void Microblog_Delete(MicroblogEntity microblog, CommonEventArgs eventArgs)
        {
            if (eventArgs.EventOperationType == EventOperationType.Instance().Delete())
            {
                this.activityService.Delete(microblog.Id, TenantTypeIdsExtensions.Microblog(Core.TenantTypes.TenantTypeIds.Instance()));
            }
        }

        private void Notice_Create(MicroblogEntity microblog, CommonEventArgs eventArgs)
        {
            // Only posts with notice users are handled here, the counterpart of the check in
            // Microblog_Create.
            if (string.IsNullOrEmpty(microblog.NoticeUser))
            {
                return;
            }


            if (eventArgs.EventOperationType != EventOperationType.Instance().Create())
                return;

            //知会
            Activity activity = new Activity
            {
                ApplicationId = 0,
                SourceId = microblog.Id,
                SourceTenantTypeId = TenantTypeIdsExtensions.Microblog(Core.TenantTypes.TenantTypeIds.Instance()),
                UserId = microblog.UserId,
                OwnerId = microblog.OwnerId,
                OwnerType = microblog.TenantTypeId,
                ActivityItemKey = ActivityItemKeysExtensions.CreateNotice(Core.Components.Activities.ActivityItemKeys.Instance())
            };
            // Recipients come only from NoticeUser. The share range and followers are not
            // consulted, and no site-box entry is made.
            var userIds = new List<long> { microblog.UserId };

            List<long> notices;
            List<long> atUserIds;
            bodyProcessor.GetAtOrNoticeIds(microblog.NoticeUser, out atUserIds, out notices);
            if (atUserIds != null && atUserIds.Any())
            {
                userIds.AddRange(atUserIds);
            }

            userIds = userIds.Distinct().ToList();

            this.activityService.Generate(activity, userIds);

            //推送消息
            ActivityMessenger.SendNewActivitiesNoticeToUser(
               userIds,
                Core.Components.Users.TenantTypeIdsExtensions.User(Core.TenantTypes.TenantTypeIds.Instance()),
                activity.SourceTenantTypeId, activity.ActivityItemKey, 0, activity.UserId);

            if (notices == null || !notices.Any())
            {
                return;
            }
            notices = notices.Distinct().ToList();

            var atOrgs = this.organizationService.Gets(notices.Distinct()).ToList();
            //搜索子组织
            //webAt 消息通知，只限组织列表中的组织及其下属子组织成员可见
            var containOrgs = new List<Organization>();
            containOrgs.AddRange(atOrgs);

            foreach (var org in atOrgs)
            {
                var childOrgs = this.organizationService.GetChildOrganizations(org, false, true, null);
                if (childOrgs != null && childOrgs.Any())
                {
                    containOrgs.AddRange(childOrgs);
                }
            }

            // For these organizations, only the team push is sent, with no per-member push, and
            // the owner organization is not filtered out as it is in Microblog_Create.
            foreach (var org in containOrgs)
            {
                Activity a = activity.Clone();
                a.OwnerId = org.Id;
                a.OwnerType = Core.Components.Organizations.TenantTypeIdsExtensions.Organization(
                    Core.TenantTypes.TenantTypeIds.Instance());
                this.activityService.Generate(a, null);
                ActivityMessenger.SendNewActivitiesNoticeToTeam(
                    a.OwnerType,
                    a.SourceTenantTypeId, a.ActivityItemKey, a.OwnerId, activity.UserId);
            }
        }
    }
}
