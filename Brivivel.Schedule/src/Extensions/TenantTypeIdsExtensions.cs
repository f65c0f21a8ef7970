/*
 * Supplies the fixed tenant type id string "Schedule" through an extension on TenantTypeIds.
 */
using Brivivel.Core.TenantTypes;

namespace Brivivel.Schedule.Extensions
{
    public static class TenantTypeIdsExtensions
    {
        public static string Schedule(this TenantTypeIds tenantTypeIds)
        {
            return "Schedule";
        }
    }
}
