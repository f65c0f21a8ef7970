/*
 * Supplies the tenant type id string "Group", which GroupService uses for every group membership
 * it creates.
 */
using Brivivel.Core.TenantTypes;

namespace Brivivel.Group.Extensions
{
    public static class TenantTypeIdsExtensions
    {
        /// <summary>
        /// 团队：群组
        /// </summary>
        public static string Group(this TenantTypeIds tenantTypeIds)
        {
            return "Group";
        }
    }
}
