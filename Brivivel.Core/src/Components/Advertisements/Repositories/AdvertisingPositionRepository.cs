/*
 * Queries over the table AdvertisingPosition, plus advertisements joined through
 * AdvertisingsInPositions. Filters are added to a PetaPoco Sql builder only for the arguments
 * given, and PetaPoco joins them with AND.
 */
using System;
using System.Collections.Generic;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Advertisements.Repositories
{
    /// <summary>
    /// 广告位仓储。
    /// </summary>
    public class AdvertisingPositionRepository : Repository<AdvertisingPosition>, IAdvertisingPositionRepository
    {
        /// <summary>
        /// 广告位集：height、width 大于 0 时按尺寸筛选（presentAreaKey 暂不区分）。
        /// </summary>
        public IEnumerable<AdvertisingPosition> GetPositionsForAdmin(string presentAreaKey, int height, int width, bool? isEnable)
        {
            // A height or width of 0 or less leaves that dimension unfiltered, and a null isEnable
            // returns both states.
            var sql = Sql.Builder.Select("*").From("AdvertisingPosition");
            if (height > 0)
            {
                sql.Where("Height = @0", height);
            }
            if (width > 0)
            {
                sql.Where("Width = @0", width);
            }
            if (isEnable.HasValue)
            {
                sql.Where("IsEnable = @0", isEnable.Value);
            }
            sql.OrderBy("Id");
            return CreateDAO().Fetch<AdvertisingPosition>(sql);
        }

        /// <summary>
        /// 广告位里的广告，按显示顺序；isEnable 为 true 时只取启用且在投放期内的。
        /// </summary>
        public IEnumerable<Advertising> GetAdvertisingsByPositionId(string positionId, bool? isEnable)
        {
            // SetPositions writes at most one link per ad and position, so the inner join yields
            // each ad once.
            var sql = Sql.Builder.Select("a.*").From("Advertising a")
                .Append("inner join AdvertisingsInPositions p on p.AdvertisingId = a.Id")
                .Where("p.PositionId = @0", positionId);
            if (isEnable.HasValue)
            {
                sql.Where("a.IsEnable = @0", isEnable.Value);
                // When isEnable is true, the ad must be enabled and the current UTC time must fall
                // inside its date window. When it is false, only disabled ads are returned,
                // whatever their dates. When it is null, every ad in the position is returned.
                if (isEnable.Value)
                {
                    // The same @0 value, the current UTC time, is used for both bounds. A null
                    // StartDate or EndDate means the window is open on that side.
                    sql.Where("(a.StartDate is null or a.StartDate <= @0) and (a.EndDate is null or a.EndDate >= @0)", DateTime.UtcNow);
                }
            }
            sql.OrderBy("a.DisplayOrder");
            return CreateDAO().Fetch<Advertising>(sql);
        }

        /// <summary>
        /// Counts every position row, with no filter.
        /// </summary>
        public long GetPositionCount()
        {
            return CreateDAO().ExecuteScalar<long>(Sql.Builder.Select("count(*)").From("AdvertisingPosition"));
        }
    }
}
