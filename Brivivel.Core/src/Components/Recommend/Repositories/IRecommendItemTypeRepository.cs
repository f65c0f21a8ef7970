/*
 * Adds GetRecommendTypes, which takes no filter, to the generic RecommendType repository.
 */
using System.Collections.Generic;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Recommend.Repositories
{
    public interface IRecommendItemTypeRepository : IRepository<RecommendType>
    {
        IEnumerable<RecommendType> GetRecommendTypes();
    }
}
