/*
 * System task type under ITask whose Execute takes an optional SystemTask, so it may be called
 * without one.
 */
using Brivivel.Database;
using Brivivel.Environment;
using Brivivel.Core.Components.Organizations;

namespace Brivivel.Core.Components.SystemTasks.Tasks
{
    /// <summary>
    /// 删除数据
    /// </summary>
    public class DeleteDataTask : ITask
    {
        public void Execute(SystemTask taskDetail = null)
        {
           
        }
    }
}
