namespace Brivivel.Caching
{
    /// <summary>
    /// Which version a list cache key carries (see RealTimeCacheHelper.GetListCacheKeyPrefix):
    /// the entity type's global version, or the version of the area that one property value marks
    /// out. Area, AreaVersion, Item and Object are the names the callers give the area version.
    /// </summary>
    public enum CacheVersionType
    {
        /// <summary>The global version of the entity type; any write changes it.</summary>
        GlobalVersion,

        /// <summary>The version of the rows whose property has the given value.</summary>
        AreaVersion,

        /// <summary>Same as AreaVersion.</summary>
        Area = AreaVersion,

        /// <summary>Same as AreaVersion.</summary>
        Item = AreaVersion,

        /// <summary>Same as AreaVersion.</summary>
        Object = AreaVersion
    }
}
