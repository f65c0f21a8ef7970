namespace Brivivel.Caching
{
    /// <summary>
    /// The application's cache: entries live for the time their CachingExpirationType gives.
    /// </summary>
    public interface ICacheService
    {
        /// <summary>Adds the entry for RelativelyStable's time, unless the key is present.</summary>
        void Add(string cacheKey, object value);

        /// <summary>Adds the entry unless the key is present.</summary>
        void Add(string cacheKey, object value, CachingExpirationType cachingExpirationType);

        /// <summary>Adds the entry or replaces the one under the key.</summary>
        void Set(string cacheKey, object value, CachingExpirationType cachingExpirationType);

        /// <summary>The value under the key, or null.</summary>
        object Get(string cacheKey);

        /// <summary>The value under the key when it is a T, else default(T).</summary>
        T Get<T>(string cacheKey);

        void Remove(string cacheKey);

        /// <summary>Removes every entry.</summary>
        void Clear();
    }
}
