/*
 * Keeps tasks in step with project events. Once registered, one handler listens on two project
 * event buses and either finishes or deletes the tasks stored under the project tenant type for
 * that project.
 */
namespace Brivivel.Project.EventModules
{
    using Brivivel.Core.TenantTypes;

    using Brivivel.Events;
    using Brivivel.Project.Extensions;
    using Brivivel.Project.Models;
    using Brivivel.Projects.EventModules;
    using Brivivel.Task.Services;

    public class ProjectTaskEventModule : IEventModule
    {
        public TaskService taskService { get; set; }

        /// <summary>
        /// Each call adds the handler again, so registering twice would run it twice per event.
        /// </summary>
        public void RegisterEventHandler()
        {
            EventBus<ProjectEntity>.Instance().After += new CommonEventHandler<ProjectEntity, CommonEventArgs>(this.ProjectTaskEventModule_After);
            // ProjectService raises the delete on the bus of ProjectDeleteEventArgs.
            EventBus<ProjectEntity, ProjectDeleteEventArgs>.Instance().After += this.ProjectTaskEventModule_After;
        }
        private void ProjectTaskEventModule_After(ProjectEntity project, CommonEventArgs eventArgs)
        {
            // Tasks are finished on behalf of the project's UserInCharge; operation types other
            // than finish and delete are ignored.
            if (eventArgs.EventOperationType.Equals(EventOperationType.Instance().FinishProject()))
            {
                this.taskService.Finish(project.Id, TenantTypeIds.Instance().Project(), project.UserInCharge);
                return;
            }
            if (eventArgs.EventOperationType.Equals(EventOperationType.Instance().Delete()))
            {
                this.taskService.Delete(project.Id, TenantTypeIds.Instance().Project());
            }
        }
    }
}
