using System;
using System.Collections.Generic;
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Advertisements.Repositories
{
    /// <summary>广告 仓储接口</summary>
    public interface IAdvertisingRepository : IRepository<Advertising>
    {
        /// <summary>管理用的广告列表（presentAreaKey 暂不区分）</summary>
        PagingDataSet<Advertising> GetAdvertisingsForAdmin(string presentAreaKey, string positionId, DateTime? startDate, DateTime? endDate, bool? isExpired, bool? isEnable, int pageSize, int pageIndex);

        /// <summary>广告投放的广告位编号</summary>
        IEnumerable<string> GetPositionIds(long advertisingId);

        /// <summary>把广告投放到这些广告位（替换原有的）</summary>
        void SetPositions(long advertisingId, IEnumerable<string> positionIds);
    }
}
