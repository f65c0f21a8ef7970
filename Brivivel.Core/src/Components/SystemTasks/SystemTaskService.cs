/*
 * Wraps a task repository for reading tasks and writing them back. A full update is also pushed to
 * the scheduler, which a static factory resolves lazily from the container. A status save touches
 * only the repository. The parameterless constructor wires in the concrete repository.
 */
using Brivivel.Core.Components.SystemTasks.Repositories;
using System.Collections.Generic;
using Brivivel.Events;
using Brivivel.Environment;

namespace Brivivel.Core.Components.SystemTasks
{
    public class SystemTaskService
    {
         private ISystemTaskRepository taskDetailRepository;

        public SystemTaskService()
            : this(new SystemTaskRepository())
        {
        }

        public SystemTaskService(ISystemTaskRepository taskDetailRepository)
        {
            this.taskDetailRepository = taskDetailRepository;
        }

        public SystemTask Get(int Id)
        {
            return taskDetailRepository.Get(Id);
        }

        public IEnumerable<SystemTask> GetAll()
        {
            return taskDetailRepository.GetAll();
        }

      

        public void Update(SystemTask entity)
        {
            taskDetailRepository.Update(entity);
            // Runs after the database write, so the scheduler receives the entity as it was
            // stored. SaveTaskStatus skips this step.
            TaskSchedulerFactory.GetScheduler().Update(entity);
        }


        public void SaveTaskStatus(SystemTask entity)
        {
            taskDetailRepository.SaveTaskStatus(entity);
        }
    }


    public static class TaskSchedulerFactory
    {
        /// <summary>
        /// Shared by every caller once resolved. If the container returns null, each later call
        /// tries to resolve again.
        /// </summary>
        static ITaskScheduler _scheduler;

        public static ITaskScheduler GetScheduler()
        {
            if (_scheduler == null)
            {
                _scheduler = DIContainer.Resolve<ITaskScheduler>();
            }
            return _scheduler;
        }
    }

}
