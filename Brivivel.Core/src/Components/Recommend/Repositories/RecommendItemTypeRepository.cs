/*
 * Lists all recommend types by passing the column name DateCreated to the base repository's
 * GetAll; no other query is defined here.
 */
using System.Collections.Generic;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Recommend.Repositories
{
    /// <summary>
    /// 推荐类别仓储。
    /// </summary>
    public class RecommendItemTypeRepository : Repository<RecommendType>, IRecommendItemTypeRepository
    {
        public IEnumerable<RecommendType> GetRecommendTypes()
        {
            return GetAll("DateCreated");
        }
    }
}
