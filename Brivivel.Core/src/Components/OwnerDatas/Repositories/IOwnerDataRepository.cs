using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.OwnerDatas.Repositories
{
    /// <summary>
    /// 拥有者数据仓储接口。
    /// </summary>
    public interface IOwnerDataRepository : IRepository<OwnerData>
    {
        /// <summary>拥有者的一项数据，没有时为 null。</summary>
        OwnerData Get(long ownerId, string tenantTypeId, string dataKey);

        /// <summary>数字型数据加上 value（没有记录时新建）。</summary>
        void ChangeLong(long ownerId, string tenantTypeId, string dataKey, long value);

        /// <summary>某租户类型的拥有者按一项数据排序后的一页。</summary>
        PagingDataSet<OwnerData> GetPagingOwnerDatas(string tenantTypeId, string dataKey, int pageSize, int pageIndex, OwnerData_SortBy sortBy);
    }
}
