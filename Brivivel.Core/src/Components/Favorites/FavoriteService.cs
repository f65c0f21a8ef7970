/*
 * Records and removes a user's favorites and keeps a per-object favorite count in step. Favorite
 * checks for an existing entry, inserts, adds one to the count and raises events before and after.
 * CancelFavorite removes through the repository and, only if something was removed, subtracts one
 * and raises the after event. The query methods pass straight to the repository, and both
 * dependencies are public properties that must be set before any call.
 */
using System.Collections.Generic;
using Brivivel.Core.Components.Counting;
using Brivivel.Core.Components.Favorites.Repositories;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.Paging;
using Brivivel.Events;

namespace Brivivel.Core.Components.Favorites
{
    /// <summary>
    /// 收藏服务：收藏、取消收藏、查询收藏；收藏数记在计数（租户类型 Favorite，计数类型为对象的租户类型）。
    /// </summary>
    public class FavoriteService
    {
        public IFavoriteRepository favoriteRepository { get; set; }

        public CountService countService { get; set; }

        /// <summary>
        /// 收藏一个对象；已收藏时不再收藏，返回 false。
        /// </summary>
        public bool Favorite(long userId, long objectId, string tenantTypeId, string favoriteItemKey)
        {
            // An existing favorite for this user, object and tenant type returns false and leaves
            // the count unchanged; the item key plays no part in the check.
            if (favoriteRepository.IsFavorited(userId, objectId, tenantTypeId))
            {
                return false;
            }
            // The type is qualified because, inside this class, the bare name Favorite refers to
            // this method.
            Favorite favorite = Favorites.Favorite.New();
            favorite.UserId = userId;
            favorite.ReferenceId = objectId;
            favorite.ReferenceTenantTypeId = tenantTypeId;
            favorite.FavoriteItemKey = favoriteItemKey;
            // OnBefore runs before the insert, so its handlers see the entity before it is stored.
            EventBus<Favorite>.Instance().OnBefore(favorite, new CommonEventArgs(EventOperationType.Instance().Create()));
            favoriteRepository.Insert(favorite);
            // The count is keyed by the Favorite tenant type and the object id, with the object's
            // own tenant type passed as the count type.
            countService.ChangeCount(TenantTypeIds.Instance().Favorite(), objectId, tenantTypeId, 1);
            EventBus<Favorite>.Instance().OnAfter(favorite, new CommonEventArgs(EventOperationType.Instance().Create()));
            return true;
        }

        /// <summary>
        /// 取消收藏；返回是否取消了收藏。
        /// </summary>
        public bool CancelFavorite(long userId, long objectId, string tenantTypeId, string favoriteItemKey)
        {
            // This entity is built only to carry the ids to the after-event handlers; it is not
            // loaded from storage, so its Id is 0 and its DateCreated is the current time.
            Favorite favorite = Favorites.Favorite.New();
            favorite.UserId = userId;
            favorite.ReferenceId = objectId;
            favorite.ReferenceTenantTypeId = tenantTypeId;
            favorite.FavoriteItemKey = favoriteItemKey;
            // The favoriteItemKey passed in is not used to choose which favorite is removed.
            if (!favoriteRepository.CancelFavorited(userId, objectId, tenantTypeId))
            {
                return false;
            }
            // The count is lowered only when a favorite was actually removed, so a repeated cancel
            // does not lower it twice.
            countService.ChangeCount(TenantTypeIds.Instance().Favorite(), objectId, tenantTypeId, -1);
            EventBus<Favorite>.Instance().OnAfter(favorite, new CommonEventArgs(EventOperationType.Instance().Delete()));
            return true;
        }

        /// <summary>
        /// 用户是否收藏了对象。
        /// </summary>
        public bool IsFavorited(long userId, long objectId, string tenantTypeId)
        {
            return favoriteRepository.IsFavorited(userId, objectId, tenantTypeId);
        }

        /// <summary>
        /// 收藏了对象的用户ID。
        /// </summary>
        public IEnumerable<long> GetFavoritedUserIds(long objectId, string tenantTypeId)
        {
            return favoriteRepository.GetFavoritedUserIds(objectId, tenantTypeId);
        }

        /// <summary>
        /// 用户的收藏，新的在前；tenantTypeId 为空时是所有类型的收藏。
        /// </summary>
        public PagingDataSet<Favorite> GetPagingFavorites(long userId, string tenantTypeId, int pageSize, int pageIndex)
        {
            return favoriteRepository.GetPagingFavorite(userId, tenantTypeId, pageSize, pageIndex);
        }
    }
}
