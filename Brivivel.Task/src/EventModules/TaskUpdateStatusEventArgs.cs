/*
 * Event arguments for a task status change. They are tagged as an Update operation and hold the
 * status the task had before.
 */
using Brivivel.Events;
using Brivivel.Task.Models;

namespace Brivivel.Task.EventModules
{
    public class TaskUpdateStatusEventArgs : CommonEventArgs
    {
        public TaskUpdateStatusEventArgs(TaskStatus outdateStatus)
            : base(Brivivel.Events.EventOperationType.Instance().Update())
        {
            OutdateTaskStatus = outdateStatus;
        }
 
        public TaskStatus OutdateTaskStatus { get; protected set; }
    }
}
