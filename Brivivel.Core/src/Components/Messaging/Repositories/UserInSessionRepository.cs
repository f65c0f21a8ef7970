/*
 * Stores UserInSession rows and caches single lookups by the (userId, sessionId) pair. Insert,
 * Update and Delete call the base write first and then remove that pair's cache entry, so a later
 * Get loads the stored row. The per-session and per-user list queries skip the cache and go
 * straight to the database.
 */
using System.Collections.Generic;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Messaging.Repositories
{
    public class UserInSessionRepository : Repository<UserInSession>, IUserInSessionRepository
    {
        public UserInSession Get(long userId, long sessionId)
        {
            // For example, userId 5 and sessionId 9 give "GetUserInSession:userId=5;sessionId=9",
            // which is the same key the write overrides remove.
            string cacheKey = getCacheKey(userId, sessionId);
            UserInSession result = cacheService.Get<UserInSession>(cacheKey);
            if (result == null)
            {
                // The two filters are joined with AND, and FirstOrDefault takes the first matching
                // row.
                Sql sql = Sql.Builder.Where("UserId=@0", userId).Where("SessionId=@0", sessionId);
                result = CreateDAO().FirstOrDefault<UserInSession>(sql);
                cacheService.Add(cacheKey, result, Caching.CachingExpirationType.SingleObject);
            }
            return result;
        }
        public override object Insert(UserInSession entity)
        {
            var insert =  base.Insert(entity);
            // The removal comes after the write, so a Get that runs afterwards cannot refill the
            // cache from the row as it was before.
            cacheService.Remove(getCacheKey(entity.UserId, entity.SessionId));
            return insert;
        }
        public override void Update(UserInSession entity)
        {
            base.Update(entity);
            cacheService.Remove(getCacheKey(entity.UserId, entity.SessionId));
        }
        public override int Delete(UserInSession entity)
        {
            var insert = base.Delete(entity);
            cacheService.Remove(getCacheKey(entity.UserId, entity.SessionId));
            return insert;
        }

        /// <summary>
        /// Not cached; when no user belongs to the session, the result is an empty list.
        /// </summary>
        public IEnumerable<UserInSession> GetsBySessionId(long sessionId)
        {
            var sql = Sql.Builder.Where("SessionId=@0", sessionId);
            List <UserInSession> list = CreateDAO().Fetch<UserInSession>(sql);
            return list;
        }
        public IEnumerable<UserInSession> GetsByUserId(long userId)
        {
            var sql = Sql.Builder.Where("UserId=@0", userId);
            List<UserInSession> list = CreateDAO().Fetch<UserInSession>(sql);
            return list;
        }

        private string getCacheKey(long userId, long sessionId)
        {
            return string.Format("GetUserInSession:userId={0};sessionId={1}", userId, sessionId);
        }

    }

}
