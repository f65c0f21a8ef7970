using System;

namespace Brivivel.Caching
{
    /// <summary>
    /// Cache setting of an entity type: whether its repository caches entities and lists, how long
    /// entities live, and the properties whose values mark out list areas (comma separated).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class CacheSettingAttribute : Attribute
    {
        public CacheSettingAttribute(bool enabled)
        {
            this.Enabled = enabled;
            this.ExpirationPolicy = EntityCacheExpirationPolicies.ByConfig;
        }

        /// <summary>The form that some entities name as CacheSetting(isEnabled: ...).</summary>
        public CacheSettingAttribute(bool isEnabled, EntityCacheExpirationPolicies expirationPolicy = EntityCacheExpirationPolicies.ByConfig)
        {
            this.Enabled = isEnabled;
            this.ExpirationPolicy = expirationPolicy;
        }

        /// <summary>Whether entities and lists of this type are cached.</summary>
        public bool Enabled { get; private set; }

        /// <summary>How long a cached entity lives.</summary>
        public EntityCacheExpirationPolicies ExpirationPolicy { get; set; }

        /// <summary>Properties whose values mark out areas of the list cache, e.g. "UserId,OwnerId".</summary>
        public string PropertyNamesOfArea { get; set; }
    }
}
