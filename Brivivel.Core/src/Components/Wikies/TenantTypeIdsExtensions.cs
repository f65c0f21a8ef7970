/*
 * Adds the wiki article tenant type id to TenantTypeIds as a constant string, without reading the
 * receiver.
 */
using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Wikies
{
    /// <summary>
    /// 百科文章。
    /// </summary>
    public static class TenantTypeIdsExtensions
    {
        /// <summary>
        /// 百科文章。
        /// </summary>
        public static string Wiki(this TenantTypeIds tenantTypeIds)
        {
            return "Wiki";
        }
    }
}
