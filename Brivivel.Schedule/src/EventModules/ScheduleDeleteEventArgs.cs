/*
 * Event arguments for a schedule deletion, tagged with the operator's ID and carrying the member
 * IDs taken beforehand, so handlers can still reach users once the schedule is gone.
 */
using Brivivel.Events;
using System.Collections.Generic;

namespace Brivivel.Schedule.EventModules
{
    public class ScheduleDeleteEventArgs : CommonEventArgs
    {
        public ScheduleDeleteEventArgs(IEnumerable<long> outdatedMemberIds, long operatorId)
            : base(Brivivel.Events.EventOperationType.Instance().Update(), operatorId)
        {
            OutdatedMemberIds = outdatedMemberIds;
        }

        /// <summary>
        /// 更新前的用户ID列表。
        /// </summary>
        public IEnumerable<long> OutdatedMemberIds { get; private set; }
    }
}
