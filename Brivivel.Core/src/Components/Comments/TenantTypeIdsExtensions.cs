/*
 * Adds a Comment method to TenantTypeIds that returns the fixed comment tenant type ID.
 */
using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Comments
{
    /// <summary>
    /// 评论租户类型ID扩展方法类。
    /// </summary>
    public static class TenantTypeIdsExtensions
    {
        /// <summary>
        /// 评论。
        /// </summary>
        public static string Comment(this TenantTypeIds tenantTypeIds)
        {
            // CommentTenantProvider reads this same literal for its TenantTypeId.
            return "Comment";
        }
    }
}
