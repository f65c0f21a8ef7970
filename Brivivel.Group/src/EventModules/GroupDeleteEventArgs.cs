/*
 * Carries the data of a group deletion event: the base is built with the shared Delete operation
 * type, and MemberIds holds the ids of the removed members, set once in the constructor.
 */
using Brivivel.Events;
using System.Collections.Generic;

namespace Brivivel.Group.EventModules
{
    public class GroupDeleteEventArgs : CommonEventArgs
    {
        public GroupDeleteEventArgs(IEnumerable<long> memberIds)
            :base(Brivivel.Events.EventOperationType.Instance().Delete())
        {
            this.MemberIds = memberIds;
        }

        /// <summary>
        /// 删除的组员的id
        /// </summary>
        public IEnumerable<long> MemberIds { get; private set; }
    }
}
