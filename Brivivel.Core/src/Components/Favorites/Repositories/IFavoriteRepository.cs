/*
 * Declares favorites keyed by user, referenced object id and its tenant type: checks and
 * bool-result cancellation, paged lists, favoriting users and their count, plus deleting or
 * handing over a user's data.
 */
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;
using System.Collections.Generic;

namespace Brivivel.Core.Components.Favorites.Repositories
{
    public interface IFavoriteRepository : IRepository<Favorite>
    {
        bool CancelFavorited(long userId, long referenceId, string referenceTenantTypeId);

        bool IsFavorited(long userId, long referenceId, string referenceTenantTypeId);

        PagingDataSet<Favorite> GetPagingFavorite(long userId, string referenceTenantTypeId, int pageSize, int pageIndex);

        void DeleteUserData(long userId);

        void TakeoverUserData(long fromUserId, long toUserId);

        IEnumerable<long> GetFavoritedUserIds(long objectId, string tenantTypeId);

        int GetFavoritedUserCount(long referenceId, string referenceTenantTypeId);

    }
}
