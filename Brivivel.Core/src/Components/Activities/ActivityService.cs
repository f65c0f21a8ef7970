/*
 * Coordinates activity records and per-user inbox rows through IActivityRepository. Generate
 * either inserts an activity or refreshes one that matches its source, owner and item key, then
 * adds the receivers to the inbox. The query methods pass straight through to the repository.
 * GetActivityData turns activities into key/value data built by the provider chosen for each
 * activity's source tenant type. The dependency properties are assigned from outside and must be
 * set before any method runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brivivel.Environment;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Activities.Repositories;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.Data;
using Brivivel.Database.Paging;

namespace Brivivel.Core.Components.Activities
{
    public class ActivityService : IDeleteDataService
    {
        public UserService userService { get; set; }
        public OrganizationService organizationService { get; set; }
        public IActivityRepository activityRepository { get; set; }
        public TenantTypeService tenantTypeService { get; set; }
        public IEnumerable<IActivityProvider> providers { get; set; }

        /// <summary>
        /// 生成活动
        /// </summary>
        /// <param name="activity">活动</param>
        /// <param name="receivers">接收者的Id列表</param>
        public void Generate(Activity activity, IEnumerable<long> receivers)
        {
            // The lookup key is five columns: SourceId, SourceTenantTypeId, OwnerId, OwnerType and
            // ActivityItemKey. A match means this activity was generated before, so it is
            // refreshed instead of duplicated.
            Activity exist = activityRepository.GetBySource(activity.SourceId, activity.SourceTenantTypeId, activity.OwnerId, activity.OwnerType, activity.ActivityItemKey);
            if (exist != null)
            {
                exist.UserId = activity.UserId;
                exist.OwnerId = activity.OwnerId;
                exist.OwnerType = activity.OwnerType;
                exist.IsInSiteBox = activity.IsInSiteBox;
                exist.ActivityItemKey = activity.ActivityItemKey;
                // Bumping LastModified moves the refreshed activity to the top of the repository's
                // LastModified-descending lists. It also carries the activity past any
                // lastActivityId cut-off in GetNewActivities.
                exist.LastModified = DateTime.UtcNow;
                activityRepository.Update(exist);

                if (receivers == null || !receivers.Any())
                {
                    return;
                }

                //更新收件箱
                var oldRecievers = activityRepository.GetReceiverIds(exist.Id);
                // Except drops receivers already in the inbox and also removes duplicates. For
                // receivers {1,2,2,3} with existing {2}, the result is {1,3}, so no inbox row is
                // written twice.
                receivers = receivers.Except(oldRecievers);
                if (receivers != null && receivers.Any())
                {
                    activityRepository.InsertInUserBoxs(exist.Id, receivers.Distinct());
                }
            }
            else
            {
                activity.DateCreated = DateTime.UtcNow;
                activity.LastModified = DateTime.UtcNow;
                activityRepository.Insert(activity);

                if (receivers == null || !receivers.Any())
                {
                    return;
                }

                if (receivers != null && receivers.Any())
                {
                    // activity.Id is read after Insert, so this step relies on the insert writing
                    // the auto-increment key back into the object.
                    activityRepository.InsertInUserBoxs(activity.Id, receivers);
                }               
            }
        }

        public void Delete(long sourceId, string sourceTenantTypeId)
        {
            activityRepository.Delete(sourceId, sourceTenantTypeId);
        }

        public void RemoveActivityInUserInbox(long userId, long ownerId, string ownerType)
        {
            activityRepository.RemoveActivityInUserInbox(userId, ownerId, ownerType);
        }

        public Activity Get(long activityId)
        {
            return activityRepository.Get(activityId);
        }

        /// <summary>
        /// 获取用户相关的活动列表
        /// </summary>
        public PagingDataSet<Activity> GetUserTenantTypeActivities(long userId, long visitorId, string activityItemKey, int pageSize, int pageIndex)
        {
            return activityRepository.GetUserTenantTypeActivities(userId, visitorId, activityItemKey, pageSize, pageIndex);
        }

        public IEnumerable<Activity> GetNewActivities(long ownerId, string ownerTenantTypeId, string activityTenantTypeId, string activityItemKey, long lastActivityId)
        {
            return activityRepository.GetNewActivities(ownerId, ownerTenantTypeId, activityTenantTypeId, activityItemKey, lastActivityId);
        }

        public PagingDataSet<Activity> GetOwnerActivities(long ownerId, string ownerTenantTypeId, string activityTenantTypeId, string activityItemKey, int pageSize, int pageIndex)
        {
            return activityRepository.GetOwnerActivities(ownerId, ownerTenantTypeId, activityTenantTypeId, activityItemKey, pageSize, pageIndex);
        }

        /// <summary>
        /// 获取活动数据
        /// </summary>
        public  KeyValuePair<string, object>[] GetActivityData(IEnumerable<Activity> activities)
        {
            // Returns null for null or empty input, and an empty array when no activity has a
            // matching provider. Activities without a provider are skipped.
            if (activities != null && activities.Any())
            {
                Dictionary<string, object> result = new Dictionary<string, object>();
                foreach (Activity activity in activities)
                {
                    var provider = GetProvider(activity.SourceTenantTypeId);
                    if (provider != null)
                    {
                        var data = provider.GetActivityData(activity);
                        // Dictionary.Add throws ArgumentException if two activities produce the
                        // same key string, so providers must return distinct keys across the
                        // batch.
                        result.Add(data.Key.ToString(), data.Value);
                    }
                }

                return result.ToArray();
            }
                
            return null;
        }

        /// <summary>
        /// Returns the first provider, in enumeration order, whose TenantTypeId equals the id under
        /// ordinal string comparison, or null when none matches.
        /// </summary>
        private IActivityProvider GetProvider(string tenantTypeId)
        {
            foreach (IActivityProvider provider in providers)
            {
                if (provider.TenantTypeId == tenantTypeId)
                { 
                    return provider; 
                }
            }

            return null;
        }

        #region 空间数据管理
        public void DeleteUselessData()
        {
            // This runs before the inbox sweep, so any Activity rows it removes leave
            // ActivityInUserBox rows that the next call then deletes as orphans.
            tenantTypeService.DeleteUselessData("Activity", "SourceId", "SourceTenantTypeId");

            activityRepository.DeleteUselessData();
        }

        public void DeleteUserData(long userId)
        {
            activityRepository.DeleteUserData(userId);
        }

        public void TakeoverUserData(long fromUserId, long toUserId)
        {
        }

        #endregion
    }
}
