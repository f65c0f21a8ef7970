/*
 * Event arguments for a change to a task's start date. They are tagged as an Update and hold the
 * previous, non-nullable start date.
 */
using Brivivel.Events;
using System;
namespace Brivivel.Task.EventModules
{
    public class TaskUpdateDateToStartEventArgs : CommonEventArgs
    {
        public TaskUpdateDateToStartEventArgs(DateTime outdateDateToStart)
            : base(Brivivel.Events.EventOperationType.Instance().Update())
        {
            OutdateDateToStart = outdateDateToStart;
        }
 
        public DateTime OutdateDateToStart { get; protected set; }
    }
}
