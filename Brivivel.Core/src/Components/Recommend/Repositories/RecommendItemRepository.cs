/*
 * Stores recommend items and reads them back ordered by DisplayOrder, which Insert sets to the new
 * row's Id. The listing and top queries filter by recommend type and leave out items whose
 * ExpiredDate has passed. The admin listing applies only the filters it is given and keeps expired
 * rows. Deletion happens per item, for every row with an item id and tenant type, or in bulk for
 * expired rows; both go through the base delete one entity at a time.
 */
using System;
using System.Collections.Generic;
using Brivivel.Database.Paging;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Recommend.Repositories
{
    /// <summary>
    /// 推荐项仓储。列表按 DisplayOrder 升序（新推荐的 DisplayOrder 为其 Id）。
    /// </summary>
    public class RecommendItemRepository : Repository<RecommendItem>, IRecommendItemRepository
    {
        public override object Insert(RecommendItem entity)
        {
            object id = base.Insert(entity);
            // The Id exists only after the insert, so DisplayOrder is copied from it and written
            // with a second Update. For example, a row inserted with Id 57 ends up with
            // DisplayOrder 57.
            entity.DisplayOrder = entity.Id;
            base.Update(entity);
            return id;
        }

        public bool Delete(long itemId, string tenantTypeId)
        {
            bool deleted = false;
            foreach (RecommendItem item in Gets(itemId, tenantTypeId))
            {
                // Delete(item) is on the left of the OR, so it runs for every row even after one
                // delete has succeeded. The result is true if at least one row was removed and
                // false when no row matched.
                deleted = Delete(item) > 0 || deleted;
            }
            return deleted;
        }

        public void DeleteExpiredRecommendItems()
        {
            // Only ids are fetched, and each one is removed through DeleteByEntityId. Rows with a
            // null ExpiredDate never count as expired.
            var sql = Sql.Builder.Select("Id").From("RecommendItem").Where("ExpiredDate is not null and ExpiredDate < @0", DateTime.UtcNow);
            foreach (long id in CreateDAO().Fetch<long>(sql))
            {
                DeleteByEntityId(id);
            }
        }

        public IEnumerable<RecommendItem> GetTops(int topNumber, string recommendTypeId)
        {
            // An item is live while ExpiredDate is null or later than the current UTC time; the
            // paged Gets uses the same filter. Ids are read first and the entities are then
            // populated from them.
            var sql = Sql.Builder.Select("Id").From("RecommendItem")
                .Where("RecommendTypeId = @0", recommendTypeId)
                .Where("(ExpiredDate is null or ExpiredDate > @0)", DateTime.UtcNow)
                .OrderBy("DisplayOrder");
            var ids = CreateDAO().FetchTopPrimaryKeys(topNumber, "Id", sql);
            return PopulateEntitiesByEntityIds(ids);
        }

        public RecommendItem Get(long itemId, string recommendTypeId)
        {
            var sql = Sql.Builder.Select("*").From("RecommendItem").Where("ItemId = @0 and RecommendTypeId = @1", itemId, recommendTypeId);
            return CreateDAO().FirstOrDefault<RecommendItem>(sql);
        }

        public PagingDataSet<RecommendItem> Gets(string recommendTypeId, int pageIndex)
        {
            var sql = Sql.Builder.Select("*").From("RecommendItem")
                .Where("RecommendTypeId = @0", recommendTypeId)
                .Where("(ExpiredDate is null or ExpiredDate > @0)", DateTime.UtcNow)
                .OrderBy("DisplayOrder");
            // The page size is fixed at 20 here.
            return GetPagingEntities(20, pageIndex, sql);
        }

        public IEnumerable<RecommendItem> Gets(long itemId, string tenantTypeId)
        {
            // This query keys on TenantTypeId rather than RecommendTypeId and does not skip
            // expired items. Delete(itemId, tenantTypeId) relies on it to find every row.
            var sql = Sql.Builder.Select("*").From("RecommendItem").Where("ItemId = @0 and TenantTypeId = @1", itemId, tenantTypeId);
            return CreateDAO().Fetch<RecommendItem>(sql);
        }

        public PagingDataSet<RecommendItem> GetsForAdmin(string tenantTypeId, string recommendTypeId, DateTime? startDate_Expired = null, DateTime? endDate_Expired = null, int pageSize = 20, int pageIndex = 1)
        {
            var sql = Sql.Builder.Select("*").From("RecommendItem");
            // Null or empty filters are skipped, so a call with no arguments lists every item,
            // expired or not.
            if (!string.IsNullOrEmpty(tenantTypeId))
            {
                sql.Where("TenantTypeId = @0", tenantTypeId);
            }
            if (!string.IsNullOrEmpty(recommendTypeId))
            {
                sql.Where("RecommendTypeId = @0", recommendTypeId);
            }
            if (startDate_Expired.HasValue)
            {
                // Both bounds are converted to UTC before the comparison; the start is inclusive
                // and the end exclusive. A row with a null ExpiredDate fails either comparison, so
                // it drops out as soon as one bound is given.
                sql.Where("ExpiredDate >= @0", startDate_Expired.Value.ToUniversalTime());
            }
            if (endDate_Expired.HasValue)
            {
                sql.Where("ExpiredDate < @0", endDate_Expired.Value.ToUniversalTime());
            }
            sql.OrderBy("DisplayOrder");
            return GetPagingEntities(pageSize, pageIndex, sql);
        }
    }
}
