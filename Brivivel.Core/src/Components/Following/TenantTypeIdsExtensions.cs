using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Following
{
    /// <summary>
    /// 关注租户类型ID扩展方法类。
    /// </summary>
    public static class TenantTypeIdsExtensions
    {
        /// <summary>
        /// 关注。
        /// </summary>
        public static string Follow(this TenantTypeIds tenantTypeIds)
        {
            // Fixed tenant type ID; the value is the string itself, not a lookup.
            return "Follow";
        }
    }
}
