/*
 * Serves ICacheService over an ICache store. Each CachingExpirationType maps to a lifetime that is
 * fixed in the constructor as its base time times the factor. Add keeps an existing entry while
 * Set replaces it, and reads and removals pass straight to the store.
 */
using System;
using System.Collections.Generic;

namespace Brivivel.Caching
{
    /// <summary>
    /// ICacheService on an ICache store. Each CachingExpirationType has a base lifetime, multiplied
    /// by the factor given at construction (1.0 keeps the base times).
    /// </summary>
    public class DefaultCacheService : ICacheService
    {
        private readonly ICache cache;
        private readonly Dictionary<CachingExpirationType, TimeSpan> expirations;

        public DefaultCacheService(ICache cache, float cacheExpirationFactor)
        {
            this.cache = cache;
            // A zero or negative factor would give zero or negative lifetimes, so it falls back to
            // 1.0, which keeps the base times.
            if (cacheExpirationFactor <= 0)
            {
                cacheExpirationFactor = 1.0f;
            }
            expirations = new Dictionary<CachingExpirationType, TimeSpan>
            {
                { CachingExpirationType.Stable, Scale(TimeSpan.FromHours(8), cacheExpirationFactor) },
                { CachingExpirationType.RelativelyStable, Scale(TimeSpan.FromHours(2), cacheExpirationFactor) },
                { CachingExpirationType.UsualSingleObject, Scale(TimeSpan.FromMinutes(30), cacheExpirationFactor) },
                { CachingExpirationType.UsualObjectCollection, Scale(TimeSpan.FromMinutes(15), cacheExpirationFactor) },
                { CachingExpirationType.SingleObject, Scale(TimeSpan.FromMinutes(10), cacheExpirationFactor) },
                { CachingExpirationType.SingleRecord, Scale(TimeSpan.FromMinutes(10), cacheExpirationFactor) },
                { CachingExpirationType.ObjectCollection, Scale(TimeSpan.FromMinutes(5), cacheExpirationFactor) },
                { CachingExpirationType.FrequentlyModifiedObjectCollection, Scale(TimeSpan.FromMinutes(1), cacheExpirationFactor) }
            };
        }

        /// <summary>
        /// This scales in seconds. For example, 8 hours at factor 0.5 gives 14400 seconds, which is
        /// 4 hours, and factor 2 turns the 1 minute tier into 2 minutes.
        /// </summary>
        private static TimeSpan Scale(TimeSpan timeSpan, float factor)
        {
            return TimeSpan.FromSeconds(timeSpan.TotalSeconds * factor);
        }

        public void Add(string cacheKey, object value)
        {
            // Without a type, the entry gets the RelativelyStable tier, which is two hours times
            // the factor.
            Add(cacheKey, value, CachingExpirationType.RelativelyStable);
        }

        public void Add(string cacheKey, object value, CachingExpirationType cachingExpirationType)
        {
            // The dictionary holds all eight members of the enum, so every defined type finds a
            // lifetime. A value outside the enum throws KeyNotFoundException.
            cache.Add(cacheKey, value, expirations[cachingExpirationType]);
        }

        public void Set(string cacheKey, object value, CachingExpirationType cachingExpirationType)
        {
            cache.Set(cacheKey, value, expirations[cachingExpirationType]);
        }

        public object Get(string cacheKey)
        {
            return cache.Get(cacheKey);
        }

        public T Get<T>(string cacheKey)
        {
            object value = cache.Get(cacheKey);
            // A missing entry and a value of another type both come back as default(T), so a
            // wrongly typed entry reads like a miss.
            if (value is T)
            {
                return (T)value;
            }
            return default(T);
        }

        public void Remove(string cacheKey)
        {
            cache.Remove(cacheKey);
        }

        public void Clear()
        {
            cache.Clear();
        }
    }
}
