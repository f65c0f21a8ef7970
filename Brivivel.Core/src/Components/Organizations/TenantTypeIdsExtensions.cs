/*
 * Adds the organization tenant type id to TenantTypeIds; it is the same literal that the
 * organization member query filters on.
 */
using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Organizations
{
    /// <summary>
    /// 组织租户类型ID扩展方法类。
    /// </summary>
    public static class TenantTypeIdsExtensions
    {
        /// <summary>
        /// 组织。
        /// </summary>
        public static string Organization(this TenantTypeIds tenantTypeIds)
        {
            return "Organization";
        }
    }
}
