using System;

namespace Brivivel.Caching
{
    /// <summary>
    /// A store of cache entries with an absolute lifetime; DefaultCacheService keeps its entries in
    /// one.
    /// </summary>
    public interface ICache
    {
        /// <summary>Adds the entry unless the key is already present.</summary>
        void Add(string key, object value, TimeSpan timeSpan);

        /// <summary>Adds the entry or replaces the one under the key.</summary>
        void Set(string key, object value, TimeSpan timeSpan);

        /// <summary>The value under the key, or null.</summary>
        object Get(string key);

        void Remove(string key);

        /// <summary>Removes every entry.</summary>
        void Clear();
    }
}
