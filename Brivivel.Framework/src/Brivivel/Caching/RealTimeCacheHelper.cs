using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Brivivel.Caching
{
    /// <summary>
    /// Cache versions of one entity type, made from its CacheSettingAttribute. A write raises the
    /// global version, the entity's own version and the version of each area it lies in (an area
    /// is the set of rows with one value of a property named in PropertyNamesOfArea); list cache
    /// keys carry a version, so raising it leaves the old lists unreachable.
    /// </summary>
    public class RealTimeCacheHelper
    {
        private static readonly ConcurrentDictionary<Type, RealTimeCacheHelper> helpers = new ConcurrentDictionary<Type, RealTimeCacheHelper>();

        private readonly ConcurrentDictionary<string, long> versions = new ConcurrentDictionary<string, long>(StringComparer.Ordinal);
        private readonly string typeName;

        /// <summary>The helper of an entity type, one for each type in the process.</summary>
        public static RealTimeCacheHelper ForType(Type entityType)
        {
            return helpers.GetOrAdd(entityType, t => new RealTimeCacheHelper(t));
        }

        private RealTimeCacheHelper(Type entityType)
        {
            typeName = entityType.FullName;
            var setting = (CacheSettingAttribute)Attribute.GetCustomAttribute(entityType, typeof(CacheSettingAttribute), true);
            EnableCache = setting != null && setting.Enabled;
            ExpirationPolicy = setting != null ? setting.ExpirationPolicy : EntityCacheExpirationPolicies.ByConfig;

            var properties = new List<PropertyInfo>();
            if (setting != null && !string.IsNullOrWhiteSpace(setting.PropertyNamesOfArea))
            {
                foreach (string name in setting.PropertyNamesOfArea.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    PropertyInfo property = entityType.GetProperty(name.Trim(), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    if (property != null)
                    {
                        properties.Add(property);
                    }
                }
            }
            PropertiesOfArea = properties;
        }

        /// <summary>Whether entities and lists of the type are cached.</summary>
        public bool EnableCache { get; private set; }

        public EntityCacheExpirationPolicies ExpirationPolicy { get; private set; }

        /// <summary>The properties named in PropertyNamesOfArea.</summary>
        public IEnumerable<PropertyInfo> PropertiesOfArea { get; private set; }

        /// <summary>How long a cached entity lives.</summary>
        public CachingExpirationType EntityCachingExpirationType
        {
            get { return ExpirationPolicy == EntityCacheExpirationPolicies.Modified ? CachingExpirationType.Stable : CachingExpirationType.SingleObject; }
        }

        /// <summary>The cache key of one entity.</summary>
        public string GetCacheKeyOfEntity(object entityId)
        {
            return typeName + ":Entity:" + entityId;
        }

        public long GetGlobalVersion()
        {
            return GetVersion("Global");
        }

        public long GetEntityVersion(object entityId)
        {
            return GetVersion(EntityVersionKey(entityId));
        }

        /// <summary>The version of the area where propertyName (any case) has propertyValue.</summary>
        public long GetAreaVersion(string propertyName, object propertyValue)
        {
            return GetVersion(AreaVersionKey(propertyName, propertyValue));
        }

        public void IncreaseGlobalVersion()
        {
            IncreaseVersion("Global");
        }

        public void IncreaseEntityVersion(object entityId)
        {
            IncreaseVersion(EntityVersionKey(entityId));
        }

        public void IncreaseAreaVersion(string propertyName, object propertyValue)
        {
            IncreaseVersion(AreaVersionKey(propertyName, propertyValue));
        }

        /// <summary>
        /// Raises the global version and the version of every area the entity lies in, so the
        /// lists that may hold it are built again.
        /// </summary>
        public void IncreaseListCacheVersion(object entity)
        {
            IncreaseGlobalVersion();
            foreach (PropertyInfo property in PropertiesOfArea)
            {
                IncreaseAreaVersion(property.Name, property.GetValue(entity, null));
            }
        }

        /// <summary>
        /// Start of a list cache key: the type, and the version that the list depends on (the
        /// global one, or the area version of propertyName = propertyValue).
        /// </summary>
        public string GetListCacheKeyPrefix(CacheVersionType cacheVersionType, string propertyName = null, object propertyValue = null)
        {
            if (cacheVersionType == CacheVersionType.GlobalVersion || string.IsNullOrEmpty(propertyName))
            {
                return string.Format("{0}:List:GV-{1}:", typeName, GetGlobalVersion());
            }
            return string.Format("{0}:List:{1}={2}:AV-{3}:", typeName, propertyName.ToLowerInvariant(), propertyValue, GetAreaVersion(propertyName, propertyValue));
        }

        private static string EntityVersionKey(object entityId)
        {
            return "Entity:" + entityId;
        }

        private static string AreaVersionKey(string propertyName, object propertyValue)
        {
            return "Area:" + (propertyName ?? string.Empty).ToLowerInvariant() + "=" + propertyValue;
        }

        private long GetVersion(string key)
        {
            long version;
            return versions.TryGetValue(key, out version) ? version : 0;
        }

        private void IncreaseVersion(string key)
        {
            versions.AddOrUpdate(key, 1, (k, v) => v + 1);
        }
    }
}
