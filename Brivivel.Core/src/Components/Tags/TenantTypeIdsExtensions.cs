/*
 * Extension methods on TenantTypeIds that give the tenant type id strings for tags and for tag
 * references, meaning content that has been tagged.
 */
using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Tags
{
    /// <summary>
    /// 标签租户类型ID扩展方法类。
    /// </summary>
    public static class TenantTypeIdsExtensions
    {
        /// <summary>
        /// 标签。
        /// </summary>
        public static string Tag(this TenantTypeIds tenantTypeIds)
        {
            // This returns a constant and never reads the receiver, so it also works on a null
            // TenantTypeIds.
            return "Tag";
        }

        /// <summary>
        /// 标签引用（内容被加上标签）。
        /// </summary>
        public static string TagReference(this TenantTypeIds tenantTypeIds)
        {
            return "TagReference";
        }
    }
}
