/*
 * Event arguments for a change to a task's finish date. They are tagged as an Update and carry the
 * previous date, which may be null.
 */
using Brivivel.Events;
using System;

namespace Brivivel.Task.EventModules
{
    public class TaskUpdateDateToFinishEventArgs : CommonEventArgs
    {
        public TaskUpdateDateToFinishEventArgs(DateTime? outdateDateToFinish)
            : base(Brivivel.Events.EventOperationType.Instance().Update())
        {
            OutdateDateToFinish = outdateDateToFinish;
        }
 
        public DateTime? OutdateDateToFinish { get; protected set; }
    }
}
