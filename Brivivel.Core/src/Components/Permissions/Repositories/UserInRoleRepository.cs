/*
 * Stores user-role memberships. Lookups for one user are cached under keys that start with that
 * user's prefix; the lookup by role reads the database on every call. Deleting by role removes all
 * rows for the role, then raises the UserId area version of each former member. This is the same
 * area that the per-user key prefixes are built from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Permissions.Repositories
{
    public class UserInRoleRepository : Brivivel.Database.Repositories.Repository<Models.UserInRole>, IUserInRoleRepository
    {
        public void Delete(string roleName)
        {
            // Members are read before the delete because afterwards their rows, and so their user
            // ids, are gone.
            var userInRoles = Gets(roleName);
            var sql = new Sql();
            // One statement removes every membership of the role at once.
            sql.Append("Delete UserInRole where roleName=@0", roleName);
            CreateDAO().Execute(sql);
            foreach (var userInRole in userInRoles)
            {
                // This runs only after the delete, once for each former member, even if a user
                // appears twice.
                RealTimeCacheHelper.IncreaseAreaVersion("UserId", userInRole.UserId);
            }
        }


        public Models.UserInRole Get(long userId, string roleName)
        {
            // Both per-user lookups build keys on the same user prefix. For example, user 7 and
            // role Administrator add "GetUserInRole::UserId-7:roleName-Administrator" to it.
            StringBuilder listCacheKeyPrefix = new StringBuilder(RealTimeCacheHelper.GetListCacheKeyPrefix(Brivivel.Caching.CacheVersionType.Object, "UserId", userId));
            string cacheKey = listCacheKeyPrefix.AppendFormat("GetUserInRole::UserId-{0}:roleName-{1}", userId, roleName).ToString();
            var obj = cacheService.Get<Models.UserInRole>(cacheKey);
            // On a cache miss the row is read from the database and the result is added to the
            // cache.
            if (obj == null)
            {
                var sql = new Sql().Where("userId=@0", userId).Where("roleName=@0", roleName);
                obj = CreateDAO().FirstOrDefault<Models.UserInRole>(sql);
                cacheService.Add(cacheKey, obj, Brivivel.Caching.CachingExpirationType.UsualObjectCollection);
            }
            return obj;
        }

        public IEnumerable<Models.UserInRole> Gets(long userId)
        {
            StringBuilder listCacheKeyPrefix = new StringBuilder(RealTimeCacheHelper.GetListCacheKeyPrefix(Brivivel.Caching.CacheVersionType.Object, "UserId", userId));
            // This key differs from the single-membership key only by its text. For example, user
            // 7 gives "GetUserInRoles::UserId-7" after the prefix.
            string cacheKey = listCacheKeyPrefix.AppendFormat("GetUserInRoles::UserId-{0}", userId).ToString();
            var obj = cacheService.Get<IEnumerable<Models.UserInRole>>(cacheKey);
            if (obj == null)
            {
                var sql = new Sql().Where("userId=@0", userId);
                // PetaPoco's Fetch returns a filled list, so the cache holds the rows and not a
                // deferred query.
                obj = CreateDAO().Fetch<Models.UserInRole>(sql);
                cacheService.Add(cacheKey, obj, Brivivel.Caching.CachingExpirationType.UsualObjectCollection);
            }
            return obj;
        }

        /// <summary>
        /// This lookup reads the database on every call, unlike the per-user lookups.
        /// </summary>
        public IEnumerable<Models.UserInRole> Gets(string roleName)
        {
            var sql = new Sql().Where("roleName=@0", roleName);
            var result = CreateDAO().Fetch<Models.UserInRole>(sql);
            return result;
        }
    }
}
