/*
 * Wraps IOwnerDataRepository. Adding to a value skips zero changes and empty keys before making a
 * single repository call. Reading turns a missing row into 0, and paging passes straight through.
 * The parameterless constructor builds an OwnerDataRepository; the other takes any implementation.
 */
using Brivivel.Core.Components.OwnerDatas.Repositories;
using Brivivel.Database.Paging;

namespace Brivivel.Core.Components.OwnerDatas
{
    /// <summary>
    /// 拥有者数据服务：读取和累加用户、团队等拥有者的统计数据。
    /// </summary>
    public class OwnerDataService
    {
        private IOwnerDataRepository ownerDataRepository;

        public OwnerDataService()
            : this(new OwnerDataRepository())
        {
        }

        public OwnerDataService(IOwnerDataRepository ownerDataRepository)
        {
            this.ownerDataRepository = ownerDataRepository;
        }

        /// <summary>
        /// 数字型数据加上 value（可为负）。
        /// </summary>
        public void AddLong(long ownerId, string tenantTypeId, string dataKey, long value)
        {
            // Zero changes and empty keys write nothing, so callers can pass every amount without
            // checking; e.g. value 0 creates no row.
            if (value == 0 || string.IsNullOrEmpty(dataKey))
            {
                return;
            }
            ownerDataRepository.ChangeLong(ownerId, tenantTypeId, dataKey, value);
        }

        /// <summary>
        /// 数字型数据，没有时为 0。
        /// </summary>
        public long GetLong(long ownerId, string tenantTypeId, string dataKey)
        {
            OwnerData ownerData = ownerDataRepository.Get(ownerId, tenantTypeId, dataKey);
            // A missing row and a stored 0 both read as 0.
            return ownerData == null ? 0 : ownerData.LongValue;
        }

        /// <summary>
        /// 某租户类型的拥有者按一项数据降序排列后的一页。
        /// </summary>
        public PagingDataSet<OwnerData> GetPaingOwnerDatas(string tenantTypeId, string dataKey, int pageSize, int pageIndex, OwnerData_SortBy sortBy = OwnerData_SortBy.LongValue_DESC)
        {
            // sortBy defaults to LongValue_DESC; the repository orders by DecimalValue only for
            // DecimalValue_DESC.
            return ownerDataRepository.GetPagingOwnerDatas(tenantTypeId, dataKey, pageSize, pageIndex, sortBy);
        }
    }
}
