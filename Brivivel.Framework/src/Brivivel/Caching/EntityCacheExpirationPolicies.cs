namespace Brivivel.Caching
{
    /// <summary>
    /// How long a cached entity lives: the configured time for single objects, or until the entity
    /// is written (the repository drops it then).
    /// </summary>
    public enum EntityCacheExpirationPolicies
    {
        /// <summary>The time that CachingExpirationType.SingleObject gives.</summary>
        ByConfig,

        /// <summary>Kept (as long as stable data) until the entity is updated or deleted.</summary>
        Modified
    }
}
