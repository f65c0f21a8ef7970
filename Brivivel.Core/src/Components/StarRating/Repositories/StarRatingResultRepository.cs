/*
 * Looks up the rating totals of one object and ranks the objects of a tenant type by average
 * score.
 */
using System.Collections.Generic;
using System.Linq;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.StarRating.Repositories
{
    /// <summary>
    /// 星级评价结果仓储。
    /// </summary>
    public class StarRatingResultRepository : Repository<StarRatingResult>, IStarRatingResultRepository
    {
        public StarRatingResult Get(long objectId, string tenantTypeId)
        {
            var sql = Sql.Builder.Select("*").From("StarRatingResult")
                .Where("ObjectId = @0 and TenantTypeId = @1", objectId, tenantTypeId);
            return CreateDAO().FirstOrDefault<StarRatingResult>(sql);
        }

        /// <summary>
        /// 平均分最高的对象ID（平均分相同时评价多的在前）。
        /// </summary>
        public IEnumerable<long> GetTopObjectIds(string tenantTypeId, int topNumber)
        {
            // RatingCount > 0 leaves out empty rows and keeps the average from dividing by zero.
            // Ties on average put the object with more ratings first: 10 over 2 and 5 over 1 both
            // average 5, so the one with 2 ratings comes first.
            var sql = Sql.Builder.Select("ObjectId").From("StarRatingResult")
                .Where("TenantTypeId = @0 and RatingCount > 0", tenantTypeId)
                .OrderBy("RatingSum / RatingCount desc", "RatingCount desc");
            // Keys come back as objects and are converted to long; ToList runs the query here
            // rather than when the result is enumerated.
            return CreateDAO().FetchTopPrimaryKeys(topNumber, "ObjectId", sql).Select(id => System.Convert.ToInt64(id)).ToList();
        }
    }
}
