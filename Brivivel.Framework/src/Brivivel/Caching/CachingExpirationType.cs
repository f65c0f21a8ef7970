namespace Brivivel.Caching
{
    /// <summary>
    /// How long a cache entry lives, named by the kind of data it holds; DefaultCacheService turns
    /// each into a duration.
    /// </summary>
    public enum CachingExpirationType
    {
        /// <summary>Data that hardly ever changes.</summary>
        Stable,

        /// <summary>Data that changes now and then.</summary>
        RelativelyStable,

        /// <summary>A single object read often and changed seldom.</summary>
        UsualSingleObject,

        /// <summary>A list read often and changed seldom.</summary>
        UsualObjectCollection,

        /// <summary>A single object.</summary>
        SingleObject,

        /// <summary>A single row of a table.</summary>
        SingleRecord,

        /// <summary>A list of objects.</summary>
        ObjectCollection,

        /// <summary>A list whose members change often.</summary>
        FrequentlyModifiedObjectCollection
    }
}
