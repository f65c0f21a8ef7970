/*
 * Declares per-object attitude totals whose support and oppose counters are each raised or lowered
 * by a bool, plus a top-N object id query per tenant type.
 */
using Brivivel.Database.Repositories;
using System.Collections.Generic;

namespace Brivivel.Core.Components.Attitudes.Repositories
{
    public interface IAttitudeRepository : IRepository<Attitude>
    {
        /// <summary>
        /// 增加一个态度，并随之增加一个记录
        /// </summary>
        void Create(Attitude entity, bool isSupport);

        /// <summary>
        /// 增加或减少xxx的赞数
        /// </summary>
        void UpdateSupportCount(long attitudeId, bool isPlus);

        /// <summary>
        /// 增加或减少xxx的反对数
        /// </summary>
        void UpdateOpposeCount(long attitudeId, bool isPlus);

        /// <summary>
        /// Keyed by object id and tenant type id, the pair IAttitudeRecordRepository.Get extends
        /// with userId.
        /// </summary>
        Attitude Get(long objectId, string tenantTypeId);

        /// <summary>
        /// 获得随堂支持数量的前几个的对象ids
        /// </summary>
        IEnumerable<long> GetTopObjectIds(string tenantTypeId, int topNumber);
    }
}
