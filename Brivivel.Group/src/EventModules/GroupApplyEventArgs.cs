/*
 * Event arguments for a request to join a group, carrying the applying user's id along with the
 * operation type passed to CommonEventArgs.
 */
using Brivivel.Events;

namespace Brivivel.Group.EventModules
{
    /// <summary>
    /// 团队申请加入的事件参数
    /// </summary>
    public class GroupApplyEventArgs : CommonEventArgs
    {
        public GroupApplyEventArgs(long applyUserId, string eventOperationType)
            : base(eventOperationType)
        {
            ApplyUserId = applyUserId;
        }

        /// <summary>
        /// 申请团队的用户的Id
        /// </summary>
        public long ApplyUserId { get; private set; }
    }
}
