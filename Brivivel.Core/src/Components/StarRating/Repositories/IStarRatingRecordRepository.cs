/*
 * Declares per-user star rating records, found by user, object and tenant type, with per-user
 * deletion.
 */
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.StarRating.Repositories
{
    public interface IStarRatingRecordRepository : IRepository<StarRatingRecord>
    {
        void DeleteUserData(long userId);

        StarRatingRecord Get(long userId, long objectId, string tenantTypeId);
    }
}
