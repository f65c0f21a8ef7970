/*
 * Reads, adds to and pages rows of the OwnerData table with PetaPoco SQL builders. Additions are
 * done in the database rather than by reading and writing back the value.
 */
using Brivivel.Database.Paging;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.OwnerDatas.Repositories
{
    /// <summary>
    /// 拥有者数据仓储，表 OwnerData（OwnerId、TenantTypeId、DataKey 唯一）。
    /// </summary>
    public class OwnerDataRepository : Repository<OwnerData>, IOwnerDataRepository
    {
        public OwnerData Get(long ownerId, string tenantTypeId, string dataKey)
        {
            var sql = Sql.Builder.Select("*").From("OwnerData")
                .Where("OwnerId = @0 and TenantTypeId = @1 and DataKey = @2", ownerId, tenantTypeId, dataKey);
            return CreateDAO().FirstOrDefault<OwnerData>(sql);
        }

        /// <summary>
        /// One statement, so that two requests that add to the same owner's value at once both count.
        /// </summary>
        public void ChangeLong(long ownerId, string tenantTypeId, string dataKey, long value)
        {
            // ON DUPLICATE KEY UPDATE is MySQL syntax and depends on the unique key over OwnerId,
            // TenantTypeId and DataKey. The first call inserts LongValue = value, and later calls
            // add to it; e.g. 5 then -2 leaves 3.
            CreateDAO().Execute("insert into OwnerData (OwnerId, TenantTypeId, DataKey, LongValue) values (@0, @1, @2, @3) on duplicate key update LongValue = LongValue + @3", ownerId, tenantTypeId, dataKey, value);
        }

        public PagingDataSet<OwnerData> GetPagingOwnerDatas(string tenantTypeId, string dataKey, int pageSize, int pageIndex, OwnerData_SortBy sortBy)
        {
            var sql = Sql.Builder.Select("*").From("OwnerData")
                .Where("TenantTypeId = @0 and DataKey = @1", tenantTypeId, dataKey);
            if (sortBy == OwnerData_SortBy.DecimalValue_DESC)
            {
                // Id as the second key gives rows with equal values a fixed order, so pages
                // neither repeat nor skip rows.
                sql.OrderBy("DecimalValue desc", "Id");
            }
            else
            {
                sql.OrderBy("LongValue desc", "Id");
            }
            // Any sortBy other than DecimalValue_DESC falls into the else branch and sorts by
            // LongValue.
            return GetPagingEntities(pageSize, pageIndex, sql);
        }
    }
}
