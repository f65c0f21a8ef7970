/*
 * Event arguments for a change of a task's person in charge. They are tagged as an Update and hold
 * the previous manager's user id, which the notice handler leaves out.
 */
using Brivivel.Events;

namespace Brivivel.Task.EventModules
{
    public class TaskUpdateManagerEventArgs : CommonEventArgs
    {
        public TaskUpdateManagerEventArgs(long outdateManagerId)
            : base(Brivivel.Events.EventOperationType.Instance().Update())
        {
            OutdateManagerId = outdateManagerId;
        }
 
        public long OutdateManagerId { get; protected set; }
    }
}
