/*
 * Adds Task() to TenantTypeIds; it always returns the fixed string "Task" as the tenant type id
 * for task owners.
 */
using Brivivel.Core.TenantTypes;

namespace Brivivel.Task.Extensions
{
    /// <summary>
    /// TenantTypeIds类的扩展类
    /// </summary>
    public static class TenantTypeIdsExtensions
    {
        /// <summary>
        /// 任务所有者类型的ID
        /// </summary>
        public static string Task(this TenantTypeIds tenantTypeIds)
        {
            return "Task";
        }
    }
}
