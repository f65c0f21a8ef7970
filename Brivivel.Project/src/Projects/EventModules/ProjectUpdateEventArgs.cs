/*
 * Event arguments for a project update: the operation type is fixed to Update, and they carry the
 * operator id and the project as it was before the change.
 */
using Brivivel.Events;
using Brivivel.Project.Models;

namespace Brivivel.Projects.EventModules
{
    public class ProjectUpdateEventArgs : CommonEventArgs
    {
        public ProjectUpdateEventArgs(ProjectEntity outdatedProject, long operatorId)
            : base(Brivivel.Events.EventOperationType.Instance().Update(), operatorId)
        {
            this.OutdatedProject = outdatedProject;
        }

        /// <summary>
        /// Handlers compare it with the updated entity; it can be set only through the constructor.
        /// </summary>
        public ProjectEntity OutdatedProject { get; private set; }
    }
}
