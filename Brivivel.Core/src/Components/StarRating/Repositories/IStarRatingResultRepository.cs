/*
 * Declares per-object star rating results by object and tenant type, plus top-N object ids per
 * tenant type.
 */
using System.Collections.Generic;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.StarRating.Repositories
{
    public interface IStarRatingResultRepository : IRepository<StarRatingResult>
    {
        StarRatingResult Get(long objectId, string tenantTypeId);

        IEnumerable<long> GetTopObjectIds(string tenantTypeId, int topNumber);
    }
}
