/*
 * Wraps the process-wide default MemoryCache, so every instance reads and writes one shared store.
 * Each stored entry expires at an absolute time: the moment of the call plus the given span. A
 * null or empty key makes every method do nothing, or return null from Get.
 */
using System;
using System.Linq;
using System.Runtime.Caching;

namespace Brivivel.Caching
{
    /// <summary>
    /// Cache store on the process's System.Runtime.Caching.MemoryCache.Default, so every instance
    /// in the process sees the same entries.
    /// </summary>
    public class RuntimeMemoryCache : ICache
    {
        private readonly MemoryCache cache = MemoryCache.Default;

        /// <summary>
        /// Add leaves an entry that already exists under the key untouched and drops the new value;
        /// Set replaces the entry.
        /// </summary>
        public void Add(string key, object value, TimeSpan timeSpan)
        {
            if (string.IsNullOrEmpty(key) || value == null)
            {
                return;
            }
            cache.Add(key, value, DateTimeOffset.Now.Add(timeSpan));
        }

        public void Set(string key, object value, TimeSpan timeSpan)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            // A null value removes the entry instead of storing it.
            if (value == null)
            {
                cache.Remove(key);
                return;
            }
            cache.Set(key, value, DateTimeOffset.Now.Add(timeSpan));
        }

        public object Get(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            return cache.Get(key);
        }

        public void Remove(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            cache.Remove(key);
        }

        public void Clear()
        {
            // The keys are copied to a list before any removal, so no entry is removed during the
            // enumeration. This empties the default cache for the whole process, not only the
            // entries this class added.
            foreach (string key in cache.Select(entry => entry.Key).ToList())
            {
                cache.Remove(key);
            }
        }
    }
}
