using System;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Counting.Repositories
{
    /// <summary>
    /// 计数仓储接口。
    /// </summary>
    public interface ICountRepository : IRepository<CountEntity>
    {
        /// <summary>对象某种计数的总数，没有记录时为 0。</summary>
        int Get(string tenantTypeId, string countType, long objectId);

        /// <summary>改变总数；perDay 时同时改变当天的计数。</summary>
        void ChangeCount(string tenantTypeId, string countType, long objectId, int changeCount, bool perDay);

        /// <summary>删除某计数类型 date 以前的每日计数。</summary>
        int DeletePerDayCountsBefore(string tenantTypeId, string countType, DateTime date);
    }
}
