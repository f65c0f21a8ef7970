/*
 * Extension methods on TenantTypeIds that return the fixed tenant type strings "Advertising" and
 * "AdvertisingPosition", whatever instance they are called on.
 */
using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Advertisements
{
    public static class TenantTypeIdsExtensions
    {
        public static string Advertising(this TenantTypeIds tenantTypeIds)
        {
            return "Advertising";
        }
        public static string AdvertisingPosition(this TenantTypeIds tenantTypeIds)
        {
            return "AdvertisingPosition";
        }
    }
}
