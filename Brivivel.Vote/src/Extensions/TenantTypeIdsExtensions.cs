/*
 * Adds a Vote() extension to TenantTypeIds that always returns the fixed tenant type id "Vote".
 */
using Brivivel.Core.TenantTypes;

namespace Brivivel.Vote.Extensions
{
    public static class TenantTypeIdsExtensions
    {
        public static string Vote(this TenantTypeIds tenantTypeIds)
        {
            return "Vote";
        }
    }
}
