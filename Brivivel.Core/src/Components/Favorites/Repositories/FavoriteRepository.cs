/*
 * Stores users' favorites of referenced objects and keeps two caches in step with writes. One
 * cache holds a per-reference favorite count, keyed by GetFavoriteCountCacheKey. The other holds
 * per-user paged lists, whose keys carry the user's UserId area version. Insert and
 * CancelFavorited drop the count key for the touched reference, while CancelFavorited,
 * DeleteUserData and TakeoverUserData bump the area version of each affected user.
 * GetFavoritedUserCount reads through the count cache and refills it from the database on a miss.
 */
using Brivivel.Caching;
using Brivivel.Core.Components.Comments;
using Brivivel.Core.Components.Users;
using Brivivel.Database.Paging;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Brivivel.Core.Components.Favorites.Repositories
{
    public class FavoriteRepository : Repository<Favorite>, IFavoriteRepository
    {
        public override object Insert(Favorite entity)
        {
            // The row is written before the count key is removed, so the next
            // GetFavoritedUserCount recounts with the new favorite included.
            object result = base.Insert(entity);
            //删除总收藏数缓存
            string countCacheKey = GetFavoriteCountCacheKey(entity.ReferenceId, entity.ReferenceTenantTypeId);
            cacheService.Remove(countCacheKey);
            return result;
        }

        public bool CancelFavorited(long userId, long referenceId, string referenceTenantTypeId)
        {
            // Matches the full user, reference and tenant type triple; with no match, no cache is
            // touched and false is returned.
            Sql sql = Sql.Builder.Append("delete from Favorite where UserId = @0 and ReferenceId = @1 and ReferenceTenantTypeId = @2", userId, referenceId, referenceTenantTypeId);
            int deleteCount = CreateDAO().Execute(sql);
            if (deleteCount > 0)
            {
                // Bumps this user's UserId area, the same area whose prefix GetPagingFavorite
                // builds its list key from, so that listing is no longer served from a key built
                // before the delete.
                RealTimeCacheHelper.IncreaseAreaVersion("UserId", userId);
                //删除总收藏数缓存
                string countCacheKey = GetFavoriteCountCacheKey(referenceId, referenceTenantTypeId);
                cacheService.Remove(countCacheKey);
                return true;
            }
            return false;
        }

        public bool IsFavorited(long userId, long referenceId, string referenceTenantTypeId)
        {
            var sql = Sql.Builder
                .Select("count(*)")
                .From("Favorite")
                .Where("ReferenceId = @0 and ReferenceTenantTypeId = @1 and UserId = @2", referenceId, referenceTenantTypeId, userId);
            int count = CreateDAO().ExecuteScalar<int>(sql);
            return count > 0;
        }

        public PagingDataSet<Favorite> GetPagingFavorite(long userId, string referenceTenantTypeId, int pageSize, int pageIndex)
        {
            return GetPagingEntities(pageSize, pageIndex, CachingExpirationType.SingleRecord, () =>
            {
                // For tenant type T the key is the area-version prefix followed by
                // GetPagingReferenceIds::ReferenceTenantTypeId-T; null and empty both end in
                // ReferenceTenantTypeId- and share one key, which matches the SQL skipping the
                // filter for either.
                StringBuilder sb = new StringBuilder(RealTimeCacheHelper.GetListCacheKeyPrefix(CacheVersionType.Area, "UserId", userId));
                sb.AppendFormat("GetPagingReferenceIds::ReferenceTenantTypeId-{0}", referenceTenantTypeId);

                return sb.ToString();
            }, () =>
            {
                var sql = Sql.Builder.Select("*").From("Favorite");
                sql.Where("UserId = @0", userId);
                if (!string.IsNullOrEmpty(referenceTenantTypeId))
                {
                    sql.Where("ReferenceTenantTypeId = @0", referenceTenantTypeId);
                }

                sql.OrderBy("Id desc");

                return sql;
            });
        }

        public IEnumerable<long> GetFavoritedUserIds(long objectId, string tenantTypeId)
        {
            var sql = Sql.Builder
                .Select("UserId")
                .From("Favorite")
                .Where("ReferenceId = @0", objectId)
                .Where("ReferenceTenantTypeId = @0", tenantTypeId);
            return CreateDAO().Fetch<long>(sql);
        }

        public int GetFavoritedUserCount(long referenceId, string referenceTenantTypeId)
        {
            //先从缓存读取
            string countCacheKey = GetFavoriteCountCacheKey(referenceId, referenceTenantTypeId);
            // The cached value is cast with as, so a missing entry or one of another type yields
            // null and falls through to the database.
            int? count = cacheService.Get(countCacheKey) as int?;

            if (!count.HasValue)
            {
                var sql = Sql.Builder
                    .Select("Count(*)")
                    .From("Favorite")
                    .Where("ReferenceId = @0", referenceId);
                sql.Where("ReferenceTenantTypeId = @0", referenceTenantTypeId);
                // The result is cached even when it is zero, so a reference with no favorites is
                // not recounted until its key is removed.
                count = CreateDAO().ExecuteScalar<int>(sql);
                //写入缓存
                cacheService.Add(countCacheKey, count, CachingExpirationType.SingleObject);
            }

            if (!count.HasValue)
            {
                return 0;
            }
            return count.Value;
        }

        public void DeleteUserData(long userId)
        {
            Sql sql = Sql.Builder.Append("delete from Favorite")
                                 .Where("UserId = @0", userId);
            int rowsAffected = CreateDAO().Execute(sql);
            if (rowsAffected > 0)
            {
                RealTimeCacheHelper.IncreaseAreaVersion("UserId", userId);
            }
        }

        public void TakeoverUserData(long fromUserId, long toUserId)
        {
            Sql sql = Sql.Builder.Append("update Favorite set UserId = @0", toUserId)
                                 .Where("UserId = @0", fromUserId);
            int rowsAffected = CreateDAO().Execute(sql);
            if (rowsAffected > 0)
            {
                // Both users' area versions are bumped, since one list loses rows and the other
                // gains them; count keys are per reference and stay valid.
                RealTimeCacheHelper.IncreaseAreaVersion("UserId", fromUserId);
                RealTimeCacheHelper.IncreaseAreaVersion("UserId", toUserId);
            }
        }



        #region private method

        private static string GetFavoriteCountCacheKey(long referenceId, string referenceTenantTypeId)
        {
            // For referenceId 42 and tenant type T the key is
            // FavoritedCount::ReferenceId-42:ReferenceTenantTypeId-T, one key per reference shared
            // by all users.
            string countCacheKey = string.Format("FavoritedCount::ReferenceId-{0}:ReferenceTenantTypeId-{1}", referenceId, referenceTenantTypeId);
            return countCacheKey;
        }

        #endregion

    }
}
