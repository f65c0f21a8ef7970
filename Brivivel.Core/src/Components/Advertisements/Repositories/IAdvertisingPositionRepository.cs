using System.Collections.Generic;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Advertisements.Repositories
{
    /// <summary>广告位 仓储接口</summary>
    public interface IAdvertisingPositionRepository : IRepository<AdvertisingPosition>
    {
        /// <summary>获取广告位集</summary>
        /// <param name="presentAreaKey">展现区域</param>
        /// <param name="height">高度</param>
        /// <param name="width">宽度</param>
        /// <param name="isEnable">显示广告</param>
        /// <returns>广告位集</returns>
        IEnumerable<AdvertisingPosition> GetPositionsForAdmin(string presentAreaKey, int height, int width, bool? isEnable);

        /// <summary>根据广告位编号获取广告集</summary>
        /// <param name="positionId">广告位编号</param>
        /// <param name="isEnable">是否启用</param>
        /// <returns>广告集</returns>
        IEnumerable<Advertising> GetAdvertisingsByPositionId(string positionId, bool? isEnable);

        /// <summary>广告位总数</summary>
        /// <returns>广告位总数</returns>
        long GetPositionCount();
    }
}
