/*
 * Turns vote create and delete events into activity-feed entries and notices. RegisterEventHandler
 * attaches both handlers to the After event of the VoteEntity event bus, and each handler checks
 * the operation type itself and ignores the rest. On create, a user-owned vote with an empty
 * VoteVisible goes to the site-wide box. Any other vote is limited to the author plus the users
 * named in VoteVisible, and the owning team is told when the owner is not a user. Each
 * organization named there, plus its child organizations, then gets its own cloned activity. On
 * delete, activities are removed by the vote id and the vote tenant type.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Activities;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Hubs;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.Data;
using Brivivel.Events;
using Brivivel.Search;
using Brivivel.Vote.Models;
using Brivivel.Vote.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Brivivel.Core.Components.Following;
using Brivivel.Core.Components.Users;

namespace Brivivel.Vote.EventModules
{
    public class voteActivityEventModule : IEventModule
    {
        /// <summary>
        /// These four services are dereferenced without null checks, so they must be assigned
        /// before any vote event fires.
        /// </summary>
        public ActivityService activityService { get; set; }
        public OrganizationService organizationService { get; set; }
        public FollowService followService { get; set; }
        public AtUserBodyProcessor bodyProcessor { get; set; }

        public void RegisterEventHandler()
        {
            // Both handlers hang on the same After event, so every vote operation reaches both;
            // each one filters for its own operation type.
            EventBus<VoteEntity>.Instance().After += Vote_Created;
            EventBus<VoteEntity>.Instance().After += Vote_Deleted;
        }

        private void Vote_Created(VoteEntity vote, CommonEventArgs eventArgs)
        {
            // Only creations go on from here. Updates, deletions and any other operation end here.
            if (eventArgs.EventOperationType != EventOperationType.Instance().Create())
                return;
            var activity = new Activity
            {
                ActivityItemKey = ActivityItemKeys.Instance().CreateVote(),
                ApplicationId = 0,
                SourceId = vote.Id,
                SourceTenantTypeId = TenantTypeIds.Instance().Vote(),
                UserId = vote.UserId,
                OwnerId = vote.OwnerId,
                OwnerType = vote.TenantTypeId

            };
            #region 可见性权限设置

            // Public case: no visibility list and a personal (user-typed) owner. Generate gets no
            // recipient list, and the team notice uses the user tenant type with owner id 0.
            if (string.IsNullOrEmpty(vote.VoteVisible) && vote.TenantTypeId == TenantTypeIds.Instance().User())
            {
                activity.IsInSiteBox = true;
                activityService.Generate(activity, null);
                ActivityMessenger.SendNewActivitiesNoticeToTeam(TenantTypeIds.Instance().User(), activity.SourceTenantTypeId, activity.ActivityItemKey, 0, activity.UserId);
            }
            else
            {
                // The author is always a recipient, so a restricted vote stays visible to its
                // creator.
                var userIds = new List<long> { vote.UserId };
                List<long> @ats, notices;
                // Splits VoteVisible into mentioned user ids (ats) and notice ids. The notice ids
                // are later resolved as organizations.
                bodyProcessor.GetAtOrNoticeIds(vote.VoteVisible, out ats, out notices);
                if (ats != null && ats.Any())
                {
                    userIds.AddRange(ats);
                }
                // Removes repeats, such as the author mentioning themselves: [5, 5, 9] becomes [5,
                // 9].
                userIds = userIds.Distinct().ToList();

                activityService.Generate(activity, userIds);
                ActivityMessenger.SendNewActivitiesNoticeToUser(userIds, TenantTypeIds.Instance().User(), activity.SourceTenantTypeId, activity.ActivityItemKey, 0, activity.UserId);

                // A vote owned by a non-user tenant, such as a team, also alerts that owner's
                // feed.
                if (activity.OwnerType != TenantTypeIds.Instance().User())
                {
                    ActivityMessenger.SendNewActivitiesNoticeToTeam(activity.OwnerType, activity.SourceTenantTypeId, activity.ActivityItemKey, activity.OwnerId, activity.UserId);
                }

                if (notices != null && notices.Any())
                {
                    notices = notices.Distinct().ToList();
                    var teams = organizationService.Gets(notices.Distinct()).ToList();
                    var list = new List<Organization>();
                    list.AddRange(teams);
                    foreach (var team in teams)
                    {
                        // Child organizations of each noticed team are added to the same list, so
                        // members of sub-teams see the vote too.
                        var childOrganization = organizationService.GetChildOrganizations(team);
                        if (childOrganization != null && childOrganization.Any())
                        {
                            list.AddRange(childOrganization);
                        }
                    }
                    // The team matching both the owner's type and id is skipped so the owning team gets no
                    // duplicate entry. The same team reached through two parents still gets two
                    // entries.
                    foreach (var team in list.Where(n => n.TenantTypeId != activity.OwnerType || n.Id != activity.OwnerId).ToList())
                    {
                        // Each team gets its own copy, with the owner switched to that
                        // organization. The shared activity above keeps its original owner.
                        var newactivity = activity.Clone();
                        newactivity.OwnerId = team.Id;
                        newactivity.OwnerType = TenantTypeIds.Instance().Organization();
                        activityService.Generate(newactivity, null);
                        ActivityMessenger.SendNewActivitiesNoticeToTeam(newactivity.OwnerType, newactivity.SourceTenantTypeId, newactivity.ActivityItemKey, newactivity.OwnerId, newactivity.UserId);
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Removes the activities whose source is this vote id under the vote tenant type. Other
        /// operation types are ignored.
        /// </summary>
        private void Vote_Deleted(VoteEntity vote, CommonEventArgs eventArgs)
        {
            if (eventArgs.EventOperationType == EventOperationType.Instance().Delete())
            {
                activityService.Delete(vote.Id, TenantTypeIds.Instance().Vote());
            }
        }
    }
}
