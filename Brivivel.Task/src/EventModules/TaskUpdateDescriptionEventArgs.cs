/*
 * Event arguments for a task description change. They are tagged as an Update and hold the
 * description as it was before.
 */
using Brivivel.Events;

namespace Brivivel.Task.EventModules
{
    public class TaskUpdateDescriptionEventArgs : CommonEventArgs
    {
        public TaskUpdateDescriptionEventArgs(string outdateDescription)
            : base(Brivivel.Events.EventOperationType.Instance().Update())
        {
            OutdateDescription = outdateDescription;
        }
 
        public string OutdateDescription { get; protected set; }
    }
}
