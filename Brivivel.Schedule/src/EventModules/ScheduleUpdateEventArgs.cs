/*
 * Event arguments for a schedule update, always tagged as an Update operation, that hold the
 * schedule as it was before the change so handlers can compare old and new values.
 */
using Brivivel.Events;
using Brivivel.Schedule.Models;

namespace Brivivel.Schedule.EventModules
{
    public class ScheduleUpdateEventArgs : CommonEventArgs
    {
        public ScheduleUpdateEventArgs(ScheduleEntity outdatedSchedule, long operatorId)
            : base(Brivivel.Events.EventOperationType.Instance().Update(), operatorId)
        {
            OutdatedSchedule = outdatedSchedule;
        }

        /// <summary>
        /// 更新前的日程对象。
        /// </summary>
        public ScheduleEntity OutdatedSchedule { get; private set; }
    }
}
