/*
 * Adds the user tenant type id to TenantTypeIds as a constant string, without reading the
 * receiver.
 */
using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Users
{
    /// <summary>
    /// 用户租户类型ID扩展方法类。
    /// </summary>
    public static class TenantTypeIdsExtensions
    {
        /// <summary>
        /// 用户。
        /// </summary>
        public static string User(this TenantTypeIds tenantTypeIds)
        {
            return "User";
        }
    }
}
