/*
 * Supplies the fixed tenant type id string "Project", which ProjectService uses to tag team rows
 * and to report its own TenantTypeId.
 */
using Brivivel.Core.TenantTypes;

namespace Brivivel.Project.Extensions
{
    public static class TenantTypeIdsExtensions
    {
        /// <summary>
        /// 获取项目TenantTypeId
        /// </summary>
        /// <param name="tenantTypeIds"></param>
        /// <returns></returns>
        public static string Project(this TenantTypeIds tenantTypeIds)
        {
            return "Project";
        }
    }
}
