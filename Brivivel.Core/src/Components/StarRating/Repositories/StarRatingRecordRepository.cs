/*
 * Reads a user's rating record for one object and removes all records made by a user.
 * StarRatingService uses the lookup to allow one rating per user per object.
 */
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.StarRating.Repositories
{
    /// <summary>
    /// 星级评价记录仓储。
    /// </summary>
    public class StarRatingRecordRepository : Repository<StarRatingRecord>, IStarRatingRecordRepository
    {
        public void DeleteUserData(long userId)
        {
            // This removes only the records; the StarRatingResult totals they were added into are
            // not changed here.
            CreateDAO().Execute("delete from StarRatingRecord where UserId = @0", userId);
        }

        public StarRatingRecord Get(long userId, long objectId, string tenantTypeId)
        {
            // If several rows match, FirstOrDefault returns the first; it returns null when the
            // user has not rated the object.
            var sql = Sql.Builder.Select("*").From("StarRatingRecord")
                .Where("UserId = @0 and ObjectId = @1 and TenantTypeId = @2", userId, objectId, tenantTypeId);
            return CreateDAO().FirstOrDefault<StarRatingRecord>(sql);
        }
    }
}
