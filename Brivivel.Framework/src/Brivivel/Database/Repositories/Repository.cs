/*
 * Implements IRepository for one entity type by sending each call to a fresh PetaPocoDatabase from
 * CreateDAO, with a cache layered on top when RealTimeCacheHelper reports caching on for TEntity.
 * Reads try the entity cache first and fill it from the database. Lists and pages cache only lists
 * of keys, and PopulateEntitiesByEntityIds turns those keys back into entities with one query for
 * the misses. Writes go to the database first and then call the On* hooks, which drop the entity's
 * entry and raise versions so that list keys built from the old versions are no longer read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.Paging;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Database.Repositories
{
    /// <summary>
    /// Repository of one entity type on PetaPocoDatabase. When the type's CacheSetting enables
    /// caching, entities are cached by key and lists (GetAll, cached pages) as lists of keys under
    /// versioned keys; every write drops the entity and raises the versions (RealTimeCacheHelper)
    /// so that the lists holding it are read again.
    /// </summary>
    public class Repository<TEntity> : IRepository<TEntity> where TEntity : class, IEntity
    {
        /// <summary>
        /// Static in a generic class, so there is one instance per closed TEntity type, created on
        /// first use of that type.
        /// </summary>
        private static readonly ICacheService sharedCacheService = new DefaultCacheService(new RuntimeMemoryCache(), 1.0f);
        private ICacheService injectedCacheService;

        /// <summary>
        /// The cache; the container injects the application's. Without it, a cache service on the
        /// same process-wide memory cache.
        /// </summary>
        public ICacheService cacheService
        {
            // An injected service always wins; setting it back to null returns to the shared one.
            get { return injectedCacheService ?? sharedCacheService; }
            set { injectedCacheService = value; }
        }

        /// <summary>Cache versions of TEntity.</summary>
        protected RealTimeCacheHelper RealTimeCacheHelper
        {
            get { return RealTimeCacheHelper.ForType(typeof(TEntity)); }
        }

        /// <summary>A data access object on the configured database.</summary>
        protected virtual PetaPocoDatabase CreateDAO()
        {
            return PetaPocoDatabase.CreateInstance();
        }

        public virtual object Insert(TEntity entity)
        {
            // The hook runs only after the database insert returns, so a failing insert leaves the
            // cache untouched.
            object id = CreateDAO().Insert(entity);
            OnInserted(entity);
            return id;
        }

        public virtual void Update(TEntity entity)
        {
            CreateDAO().Update(entity);
            OnUpdated(entity);
        }

        public virtual int Delete(TEntity entity)
        {
            // A null entity returns 0 without touching the database or the cache.
            if (entity == null)
            {
                return 0;
            }
            int affected = CreateDAO().Delete(entity);
            // Cache entries are dropped only when a row was really deleted.
            if (affected > 0)
            {
                OnDeleted(entity);
            }
            return affected;
        }

        public virtual int DeleteByEntityId(object entityId)
        {
            // Loading the whole entity, from the cache or the database, gives OnDeleted what it
            // needs to raise the list versions; an unknown key returns 0.
            TEntity entity = Get(entityId);
            return entity == null ? 0 : Delete(entity);
        }

        public virtual bool Exists(object entityId)
        {
            return CreateDAO().Exists<TEntity>(entityId);
        }

        public virtual TEntity Get(object entityId)
        {
            if (entityId == null)
            {
                return null;
            }
            TEntity entity = null;
            if (RealTimeCacheHelper.EnableCache)
            {
                entity = cacheService.Get<TEntity>(RealTimeCacheHelper.GetCacheKeyOfEntity(entityId));
            }
            if (entity == null)
            {
                // Runs on a cache miss and always when caching is off; a key with no row yields
                // null, which CacheEntity skips, so absent keys reach the database on every call.
                entity = CreateDAO().SingleOrDefault<TEntity>(entityId);
                CacheEntity(entity);
            }
            return entity;
        }

        public virtual IEnumerable<TEntity> GetAll(string orderBy = null)
        {
            Sql sql = Sql.Builder;
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql.OrderBy(orderBy);
            }
            if (!RealTimeCacheHelper.EnableCache)
            {
                return CreateDAO().Fetch<TEntity>(sql);
            }
            // The key carries the current global list version and the order, e.g. orderBy "Name
            // DESC" gives prefix + "All:Name DESC"; a null and an empty orderBy share the key
            // "All:".
            string cacheKey = RealTimeCacheHelper.GetListCacheKeyPrefix(CacheVersionType.GlobalVersion) + "All:" + orderBy;
            var entityIds = cacheService.Get<List<object>>(cacheKey);
            if (entityIds != null)
            {
                // Only the key list is cached, so each entity is read from the entity cache or
                // fetched again.
                return PopulateEntitiesByEntityIds(entityIds);
            }
            List<TEntity> entities = CreateDAO().Fetch<TEntity>(sql);
            entities.ForEach(CacheEntity);
            // Add is used here, not Set, and the keys are stored in query order so that
            // repopulating keeps the order.
            cacheService.Add(cacheKey, entities.Select(e => e.EntityId).ToList(), CachingExpirationType.ObjectCollection);
            return entities;
        }

        public virtual IEnumerable<TEntity> PopulateEntitiesByEntityIds<TEntityId>(IEnumerable<TEntityId> entityIds)
        {
            if (entityIds == null)
            {
                return new List<TEntity>();
            }
            // Materialized once because the keys are walked twice, and a lazy sequence could
            // differ between passes.
            List<TEntityId> ids = entityIds.ToList();
            var found = new Dictionary<string, TEntity>();
            var missing = new List<object>();
            foreach (TEntityId id in ids)
            {
                // Keys are compared by their invariant string, so 5 and 5L count as one key; nulls
                // and keys already found are skipped.
                if (id == null || found.ContainsKey(Key(id)))
                {
                    continue;
                }
                TEntity entity = RealTimeCacheHelper.EnableCache ? cacheService.Get<TEntity>(RealTimeCacheHelper.GetCacheKeyOfEntity(id)) : null;
                if (entity != null)
                {
                    found[Key(id)] = entity;
                }
                else if (!missing.Any(m => Key(m) == Key(id)))
                {
                    // Each missing key is queued once, so the database query carries no
                    // duplicates.
                    missing.Add(id);
                }
            }
            if (missing.Count > 0)
            {
                // All misses are fetched in a single query and cached for later calls.
                foreach (TEntity entity in CreateDAO().FetchByPrimaryKeys<TEntity>(missing))
                {
                    // Stored under the entity's own key string, which matches the requested key
                    // when both print alike, e.g. the string "7" and the number 7.
                    found[Key(entity.EntityId)] = entity;
                    CacheEntity(entity);
                }
            }
            var result = new List<TEntity>();
            // The second pass keeps the caller's order and repeats duplicates: keys [3, 1, 3] give
            // [e3, e1, e3]; keys with no row are left out.
            foreach (TEntityId id in ids)
            {
                TEntity entity;
                if (id != null && found.TryGetValue(Key(id), out entity))
                {
                    result.Add(entity);
                }
            }
            return result;
        }

        /// <summary>One page of the entities that the statement selects (page counts from 1).</summary>
        protected virtual PagingDataSet<TEntity> GetPagingEntities(int pageSize, int pageIndex, Sql sql)
        {
            // Page numbers below 1 become 1; pageSize is passed on unchecked.
            if (pageIndex < 1)
            {
                pageIndex = 1;
            }
            Stopwatch stopwatch = Stopwatch.StartNew();
            PetaPocoDatabase dao = CreateDAO();
            long totalRecords;
            List<TEntity> entities;
            // Opening one shared connection lets Count and Fetch use it together; finally closes
            // it even when a query throws.
            dao.OpenSharedConnection();
            try
            {
                totalRecords = dao.Count<TEntity>(sql);
                entities = dao.Fetch<TEntity>(pageIndex, pageSize, sql);
            }
            finally
            {
                dao.CloseSharedConnection();
            }
            // QueryDuration covers both queries together with opening and closing the connection.
            stopwatch.Stop();
            return new PagingDataSet<TEntity>(entities)
            {
                PageIndex = pageIndex,
                PageSize = pageSize,
                TotalRecords = totalRecords,
                QueryDuration = stopwatch.Elapsed.TotalSeconds
            };
        }

        /// <summary>
        /// One page, cached: the page's keys and row count are kept under buildKeyWithVersion() (plus the
        /// page) for the given time, the entities in the entity cache; buildSqlWithVersion makes the
        /// statement when the page is not cached.
        /// </summary>
        protected virtual PagingDataSet<TEntity> GetPagingEntities(int pageSize, int pageIndex, CachingExpirationType cachingExpirationType, Func<string> buildKeyWithVersion, Func<Sql> buildSqlWithVersion)
        {
            if (pageIndex < 1)
            {
                pageIndex = 1;
            }
            if (!RealTimeCacheHelper.EnableCache)
            {
                return GetPagingEntities(pageSize, pageIndex, buildSqlWithVersion());
            }
            // E.g. a versioned key "K" with pageSize 20 and pageIndex 2 gives "K:Paging-20-2"; a
            // raised version changes "K", so old pages are no longer found.
            string cacheKey = string.Format("{0}:Paging-{1}-{2}", buildKeyWithVersion(), pageSize, pageIndex);
            var page = cacheService.Get<PagingEntityIds>(cacheKey);
            if (page != null)
            {
                // A cached page leaves QueryDuration unset and may hold fewer items than its keys
                // if entities have since gone.
                return new PagingDataSet<TEntity>(PopulateEntitiesByEntityIds(page.EntityIds))
                {
                    PageIndex = pageIndex,
                    PageSize = pageSize,
                    TotalRecords = page.TotalRecords
                };
            }
            PagingDataSet<TEntity> data = GetPagingEntities(pageSize, pageIndex, buildSqlWithVersion());
            foreach (TEntity entity in data)
            {
                CacheEntity(entity);
            }
            // Keys and the row count are cached together so that a cached page needs no Count
            // query.
            cacheService.Add(cacheKey, new PagingEntityIds { EntityIds = data.Select(e => e.EntityId).ToList(), TotalRecords = data.TotalRecords }, cachingExpirationType);
            return data;
        }

        /// <summary>After an insert: the lists that may hold the entity are read again.</summary>
        protected virtual void OnInserted(TEntity entity)
        {
            // A new entity has no cached entry yet, so only the list versions are raised.
            if (RealTimeCacheHelper.EnableCache)
            {
                RealTimeCacheHelper.IncreaseListCacheVersion(entity);
            }
        }

        /// <summary>After an update: the cached entity and the lists that may hold it are dropped.</summary>
        protected virtual void OnUpdated(TEntity entity)
        {
            if (RealTimeCacheHelper.EnableCache)
            {
                // The entry is removed first, so the next Get reads the updated row from the
                // database.
                cacheService.Remove(RealTimeCacheHelper.GetCacheKeyOfEntity(entity.EntityId));
                RealTimeCacheHelper.IncreaseEntityVersion(entity.EntityId);
                RealTimeCacheHelper.IncreaseListCacheVersion(entity);
            }
        }

        /// <summary>After a delete: the cached entity and the lists that held it are dropped.</summary>
        protected virtual void OnDeleted(TEntity entity)
        {
            if (RealTimeCacheHelper.EnableCache)
            {
                cacheService.Remove(RealTimeCacheHelper.GetCacheKeyOfEntity(entity.EntityId));
                RealTimeCacheHelper.IncreaseEntityVersion(entity.EntityId);
                RealTimeCacheHelper.IncreaseListCacheVersion(entity);
            }
        }

        private void CacheEntity(TEntity entity)
        {
            if (entity != null && RealTimeCacheHelper.EnableCache)
            {
                // Set overwrites any older copy under the same key.
                cacheService.Set(RealTimeCacheHelper.GetCacheKeyOfEntity(entity.EntityId), entity, RealTimeCacheHelper.EntityCachingExpirationType);
            }
        }

        private static string Key(object id)
        {
            // Invariant culture keeps number keys the same under every thread culture.
            return Convert.ToString(id, CultureInfo.InvariantCulture);
        }

        /// <summary>The keys and row count of one cached page.</summary>
        [Serializable]
        private class PagingEntityIds
        {
            /// <summary>
            /// Keys are held as objects, which is what PopulateEntitiesByEntityIds is given back.
            /// </summary>
            public List<object> EntityIds { get; set; }

            public long TotalRecords { get; set; }
        }
    }
}
