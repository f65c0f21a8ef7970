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

        public void ChangeLong(long ownerId, string tenantTypeId, string dataKey, long value)
        {
            PetaPocoDatabase dao = CreateDAO();
            dao.OpenSharedConnection();
            try
            {
                int rows = dao.Execute("update OwnerData set LongValue = LongValue + @0 where OwnerId = @1 and TenantTypeId = @2 and DataKey = @3", value, ownerId, tenantTypeId, dataKey);
                if (rows == 0)
                {
                    dao.Insert(new OwnerData { OwnerId = ownerId, TenantTypeId = tenantTypeId, DataKey = dataKey, LongValue = value });
                }
            }
            finally
            {
                dao.CloseSharedConnection();
            }
        }

        public PagingDataSet<OwnerData> GetPagingOwnerDatas(string tenantTypeId, string dataKey, int pageSize, int pageIndex, OwnerData_SortBy sortBy)
        {
            var sql = Sql.Builder.Select("*").From("OwnerData")
                .Where("TenantTypeId = @0 and DataKey = @1", tenantTypeId, dataKey);
            if (sortBy == OwnerData_SortBy.DecimalValue_DESC)
            {
                sql.OrderBy("DecimalValue desc", "Id");
            }
            else
            {
                sql.OrderBy("LongValue desc", "Id");
            }
            return GetPagingEntities(pageSize, pageIndex, sql);
        }
    }
}
