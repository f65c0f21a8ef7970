/*
 * Adds a Discussion method to TenantTypeIds that returns the fixed ID used for discussion
 * memberships, sessions and providers.
 */
using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Discussions
{
    /// <summary>
    /// 讨论组。
    /// </summary>
    public static class TenantTypeIdsExtensions
    {
        /// <summary>
        /// 讨论组。
        /// </summary>
        public static string Discussion(this TenantTypeIds tenantTypeIds)
        {
            return "Discussion";
        }
    }
}
