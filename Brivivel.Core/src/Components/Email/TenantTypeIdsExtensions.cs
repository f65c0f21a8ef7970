/*
 * Adds an Email method to TenantTypeIds that returns the fixed email tenant type ID read by
 * EmailCountRegister.
 */
using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Email
{
    /// <summary>
    /// 邮箱空间租户类型ID。
    /// </summary>
    public static class TenantTypeIdsExtensions
    {
        /// <summary>
        /// 邮箱空间租户类型ID。
        /// </summary>
        public static string Email(this TenantTypeIds tenantTypeIds)
        {
            return "Email";
        }
    }
}
