/*
 * Extends TenantTypeIds with a method that returns the fixed tenant type ID string for microblogs.
 */
using Brivivel.Core.TenantTypes;

namespace Brivivel.Microblog.Extensions
{
    public static class TenantTypeIdsExtensions
    {
        public static string Microblog(this TenantTypeIds TenantTypeIds)
        {
            return "Microblog";
        }
    }
}
