/*
 * Stores activities and their ActivityInUserBox rows with PetaPoco SQL, extending
 * Repository<Activity> for entity deletes and paged queries. Inbox writes bump the cache area
 * version for each affected UserId. For user owners, the feed queries share one visibility filter:
 * rows in the user's inbox, rows owned by the user's teams, or rows flagged IsInSiteBox. Optional
 * tenant type and item key filters narrow that set, and results are ordered by LastModified
 * descending. Multi-statement deletes open a shared connection so their commands reuse it, and
 * they close it in finally even on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;
using Brivivel.Caching;
using Brivivel.Database.Paging;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Activities.Repositories
{
    public class ActivityRepository : Repository<Activity>, IActivityRepository
    {
        public UserService userService { get; set; }

        #region IActivityRepository 成员

        /// <summary>
        /// Builds one insert per receiver and passes the whole list to a single Execute. receivers
        /// is enumerated twice: once for the inserts and once for the cache bumps.
        /// </summary>
        public void InsertInUserBoxs(long activityId, IEnumerable<long> receivers)
        {
            List<Sql> sqls = new List<Sql>();
            foreach (long receiverId in receivers)
            {
                Sql sql = Sql.Builder.Append(
                    "insert into ActivityInUserBox (UserId, ActivityId) values(@0, @1)", receiverId, activityId);
                sqls.Add(sql);
            }

            CreateDAO().Execute(sqls);

            foreach (long receiverId in receivers)
            {
                // Incrementing the UserId area version for each receiver marks that user's cached
                // area as changed after their new inbox row.
                RealTimeCacheHelper.IncreaseAreaVersion("UserId", receiverId);
            }
        }

        public void RemoveActivityInUserInbox(long userId, long ownerId, string ownerType)
        {
            // Removes only this user's inbox rows for activities whose OwnerId and OwnerType
            // match. The activities themselves and other users' inbox rows stay.
            Sql sql = Sql.Builder.Append(
                "delete from ActivityInUserBox where UserId=@0 and ActivityId in " +
                "(select Id from Activity where OwnerId=@1 and OwnerType=@2) ", userId, ownerId, ownerType);
            CreateDAO().Execute(sql);

            RealTimeCacheHelper.IncreaseAreaVersion("UserId", userId);
        }

        public void Delete(long sourceId, string sourceTenantTypeId)
        {
            PetaPocoDatabase db = CreateDAO();
            try
            {
                db.OpenSharedConnection();

                // Matches activities that were either generated from the item or point at it as a
                // reference. The same @0 and @1 are used in both branches of the OR.
                Sql sql = Sql.Builder.Select("Id").From("Activity").
                    Where("(SourceTenantTypeId=@0 and SourceId=@1) or (ReferenceTenantTypeId=@0 and ReferenceId=@1)", sourceTenantTypeId, sourceId);

                var ids = db.FetchFirstColumn(sql);
                if (ids.Count() > 0)
                {
                    // FetchFirstColumn yields objects, so the unboxing cast needs the Id column to
                    // come back as a 64-bit integer.
                    IEnumerable<long> activityIds = from id in ids
                                                    select (long)id;

                    // Inbox rows are deleted first, with PetaPoco expanding the id list into one
                    // parameter per element. Each activity is then removed through
                    // DeleteByEntityId.
                    sql = Sql.Builder.Append(
                        "delete from ActivityInUserBox").Where("ActivityId in (@ActivityIds)", new { ActivityIds = activityIds });
                    db.Execute(sql);

                    foreach (long id in activityIds)
                    {
                        DeleteByEntityId(id);
                    }
                }
            }
            finally
            {
                db.CloseSharedConnection();
            }
        }

        public void DeleteUselessData()
        {
            // Sweeps inbox rows whose ActivityId no longer exists in Activity, such as those left
            // behind when activities are removed by owner or source.
            Sql sql = Sql.Builder.Append(
                "delete from ActivityInUserBox where ActivityId not in (select Id from Activity)");
            CreateDAO().Execute(sql);
        }

        public void DeleteUserData(long userId)
        {
            PetaPocoDatabase db = CreateDAO();

            try
            {
                db.OpenSharedConnection();

                Sql sql = Sql.Builder.Append("delete from ActivityInUserBox where UserId = @0", userId);
                db.Execute(sql);

                // Removes activities owned by the user as a user-type owner. Other users' inbox
                // rows that pointed at them remain until DeleteUselessData sweeps orphans.
                sql = Sql.Builder.Append("delete from Activity where OwnerType = @0 and OwnerId = @1", TenantTypeIds.Instance().User(), userId);
                db.Execute(sql);
            }
            finally
            {
                db.CloseSharedConnection();
            }
        }

        /// <summary>
        /// Each Where call is ANDed, so all five columns must match. FirstOrDefault returns null
        /// when none do, and that makes Generate insert a new row.
        /// </summary>
        public Activity GetBySource(long sourceId, string sourceTenantTypeId, long ownerId, string ownerType, string activityItemKey)
        {
            Sql sql = Sql.Builder.Select("*").From("Activity").
                Where("SourceId = @0", sourceId).
                Where("SourceTenantTypeId = @0", sourceTenantTypeId).
                Where("OwnerId = @0", ownerId).
                Where("OwnerType = @0", ownerType).
                Where("ActivityItemKey = @0", activityItemKey);

            return CreateDAO().FirstOrDefault<Activity>(sql);
        }

        /// <summary>
        /// Returns the first row with the given reference. There is no ORDER BY, so when several
        /// rows match, the database decides which one comes back.
        /// </summary>
        public Activity GetByReference(long referenceId, string referenceTenantTypeId)
        {
            Sql sql = Sql.Builder.Select("*").From("Activity").
                Where("ReferenceId = @0", referenceId).
                Where("ReferenceTenantTypeId = @0", referenceTenantTypeId);

            return CreateDAO().FirstOrDefault<Activity>(sql);
        }

        public PagingDataSet<Activity> GetUserTenantTypeActivities(long userId, long visitorId, string activityItemKey, int pageSize, int pageIndex)
        {
            // The cache key covers user, visitor and item key. Page size and page index are passed
            // separately to GetPagingEntities.
            string cacheKey = string.Format("UserTenantTypeActivities::UserId-{0}:VisitorId-{1}:ActivityItemKey-{2};", userId, visitorId, activityItemKey);

            // Parameters are positional: @0 is userId as the owner, @1 the user tenant type, @2
            // the item key and @3 visitorId. A row is visible when IsInSiteBox is set or the row
            // sits in the visitor's own inbox.
            Sql sql = Sql.Builder.Append(
                "select * from Activity " +
                            "where OwnerId = @0 and OwnerType = @1 and ActivityItemKey = @2" +
                                " and (IsInSiteBox = 1 or exists(select 1 from ActivityInUserBox where UserId = @3 and ActivityInUserBox.ActivityId = Activity.Id)) " +
                            "order by Activity.LastModified desc",
                userId, TenantTypeIds.Instance().User(), activityItemKey, visitorId); 

            return GetPagingEntities(pageSize, pageIndex, CachingExpirationType.UsualObjectCollection,
                ()=> { return cacheKey; },
                ()=> { return sql; });          
        }

        public IEnumerable<Activity> GetNewActivities(long ownerId, string ownerTenantTypeId, string activityTenantTypeId, string activityItemKey, long lastActivityId)
        {
            Sql sql = Sql.Builder.From("Activity");

            if (ownerTenantTypeId == TenantTypeIds.Instance().User())
            {
                var teamIds = from userInTeam in userService.GetUserInTeams(ownerId) select userInTeam.OwnerId;
                // PetaPoco wraps each Where in parentheses and joins them with AND, so this
                // three-way OR stays grouped when the optional filters below are added.
                sql.Where("exists(select 1 from ActivityInUserBox where ActivityInUserBox.UserId = @0 and Activity.Id = ActivityInUserBox.ActivityId) " +
                            "or (OwnerType <> @1 and OwnerId in (@teamIds)) " +
                            "or IsInSiteBox = 1",
                    ownerId, ownerTenantTypeId, new { teamIds = teamIds });
            }
            else
            {
                sql.Where("OwnerId=@0", ownerId).Where("OwnerType=@0", ownerTenantTypeId);
            }

            if (!string.IsNullOrEmpty(activityTenantTypeId))
            {
                sql.Where("SourceTenantTypeId=@0 or ReferenceTenantTypeId=@0", activityTenantTypeId);
            }

            if (!string.IsNullOrEmpty(activityItemKey))
            {
                sql.Where("activityItemKey=@0", activityItemKey);
            }

            if (lastActivityId > 0)
            {
                // Keeps only activities modified after the given activity. If that id does not
                // exist, the subquery yields NULL, the comparison is never true and the result is
                // empty.
                sql.Where("LastModified > (select LastModified from Activity where Id=@0)", lastActivityId);
            }

            sql.OrderBy("LastModified desc");
            return CreateDAO().Fetch<Activity>(sql);
        }

        public PagingDataSet<Activity> GetOwnerActivities(long ownerId, string ownerTenantTypeId, string activityTenantTypeId, string activityItemKey, int pageSize, int pageIndex)
        {
            Sql sql = Sql.Builder.From("Activity");

            if (ownerTenantTypeId == TenantTypeIds.Instance().User())
            {
                var teamIds = from userInTeam in userService.GetUserInTeams(ownerId) select userInTeam.OwnerId;
                sql.Where("exists(select 1 from ActivityInUserBox where ActivityInUserBox.UserId = @0 and Activity.Id = ActivityInUserBox.ActivityId) " +
                            "or (OwnerType <> @1 and OwnerId in (@teamIds)) " +
                            "or IsInSiteBox = 1",
                    ownerId, ownerTenantTypeId, new { teamIds = teamIds});
            }
            else
            {
                sql.Where("OwnerId=@0", ownerId).Where("OwnerType=@0", ownerTenantTypeId);
            }

            if (!string.IsNullOrEmpty(activityTenantTypeId))
            {
                sql.Where("SourceTenantTypeId=@0 or ReferenceTenantTypeId=@0", activityTenantTypeId);
            }

            if (!string.IsNullOrEmpty(activityItemKey))
            {
                sql.Where("activityItemKey=@0", activityItemKey);
            }

            sql.OrderBy("LastModified desc");
            // Same filter as GetNewActivities but without the lastActivityId cut-off, paged
            // through the base repository without a cache key.
            return GetPagingEntities(pageSize, pageIndex, sql);
        }

        public IEnumerable<long> GetReceiverIds(long activityId)
        {
            Sql sql = Sql.Builder.Select("UserId").From("ActivityInUserBox").Where("ActivityId = @0", activityId);
            return CreateDAO().Fetch<long>(sql);
        }
        #endregion
    }
}
