/*
 * Adds SaveTaskStatus for one SystemTask to the generic task repository.
 */
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.SystemTasks.Repositories
{
    public interface ISystemTaskRepository : IRepository<SystemTask>
    {
        void SaveTaskStatus(SystemTask taskDetail);
	}
}
