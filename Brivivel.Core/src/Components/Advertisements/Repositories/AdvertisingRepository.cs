/*
 * The repository for Advertising rows, which also maintains their links in
 * AdvertisingsInPositions. It overrides insert and delete so that the display order and the link
 * rows stay in step with the ad rows. It also builds the filtered, paged admin list.
 */
using System;
using System.Collections.Generic;
using Brivivel.Database.Paging;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Advertisements.Repositories
{
    /// <summary>
    /// 广告仓储；广告与广告位的对应在表 AdvertisingsInPositions。
    /// </summary>
    public class AdvertisingRepository : Repository<Advertising>, IAdvertisingRepository
    {
        /// <summary>
        /// The Id is known only after the first insert, so a second update is needed to store
        /// DisplayOrder equal to Id (for example, Id 42 gives DisplayOrder 42).
        /// </summary>
        public override object Insert(Advertising entity)
        {
            object id = base.Insert(entity);
            entity.DisplayOrder = entity.Id;
            base.Update(entity);
            return id;
        }

        /// <summary>
        /// Link rows are deleted first, so no placement is left pointing at a removed ad.
        /// </summary>
        public override int Delete(Advertising entity)
        {
            CreateDAO().Execute("delete from AdvertisingsInPositions where AdvertisingId = @0", entity.Id);
            return base.Delete(entity);
        }

        public PagingDataSet<Advertising> GetAdvertisingsForAdmin(string presentAreaKey, string positionId, DateTime? startDate, DateTime? endDate, bool? isExpired, bool? isEnable, int pageSize, int pageIndex)
        {
            // Every given filter is ANDed, and results are ordered by DisplayOrder and paged.
            var sql = Sql.Builder.Select("*").From("Advertising");
            if (!string.IsNullOrEmpty(positionId))
            {
                sql.Where("Id in (select AdvertisingId from AdvertisingsInPositions where PositionId = @0)", positionId);
            }
            if (startDate.HasValue)
            {
                // Local times are converted to UTC to match the stored values, and Unspecified
                // kinds are treated as local. Rows with a null StartDate never match this filter.
                sql.Where("StartDate >= @0", startDate.Value.ToUniversalTime());
            }
            if (endDate.HasValue)
            {
                sql.Where("EndDate <= @0", endDate.Value.ToUniversalTime());
            }
            if (isExpired.HasValue)
            {
                // Expired means EndDate is set and already past. Not expired means no EndDate, or
                // an EndDate still ahead.
                if (isExpired.Value)
                {
                    sql.Where("EndDate is not null and EndDate < @0", DateTime.UtcNow);
                }
                else
                {
                    sql.Where("(EndDate is null or EndDate >= @0)", DateTime.UtcNow);
                }
            }
            if (isEnable.HasValue)
            {
                sql.Where("IsEnable = @0", isEnable.Value);
            }
            sql.OrderBy("DisplayOrder");
            return GetPagingEntities(pageSize, pageIndex, sql);
        }

        public IEnumerable<string> GetPositionIds(long advertisingId)
        {
            return CreateDAO().Fetch<string>(Sql.Builder.Select("PositionId").From("AdvertisingsInPositions").Where("AdvertisingId = @0", advertisingId));
        }

        /// <summary>
        /// One shared connection is used for the delete and every insert, and it is closed in
        /// finally even if a statement fails.
        /// </summary>
        public void SetPositions(long advertisingId, IEnumerable<string> positionIds)
        {
            PetaPocoDatabase dao = CreateDAO();
            dao.OpenSharedConnection();
            try
            {
                dao.Execute("delete from AdvertisingsInPositions where AdvertisingId = @0", advertisingId);
                if (positionIds != null)
                {
                    // The HashSet drops exact-duplicate ids, which is case-sensitive. Null or
                    // empty ids are skipped, and a null collection only clears the old links.
                    foreach (string positionId in new HashSet<string>(positionIds))
                    {
                        if (!string.IsNullOrEmpty(positionId))
                        {
                            dao.Insert(new AdvertisingInPosition { AdvertisingId = advertisingId, PositionId = positionId });
                        }
                    }
                }
            }
            finally
            {
                dao.CloseSharedConnection();
            }
        }
    }
}
