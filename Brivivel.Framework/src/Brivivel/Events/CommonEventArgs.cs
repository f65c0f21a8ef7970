using System;

namespace Brivivel.Events
{
    /// <summary>
    /// Arguments of an entity event: the operation (a name from <see cref="EventOperationType"/>) and the user who did it.
    /// </summary>
    public class CommonEventArgs : EventArgs
    {
        public CommonEventArgs(string eventOperationType)
            : this(eventOperationType, 0)
        {
        }

        public CommonEventArgs(string eventOperationType, long operatorId)
        {
            EventOperationType = eventOperationType;
            OperatorId = operatorId;
        }

        /// <summary>
        /// 操作类型
        /// </summary>
        public string EventOperationType { get; private set; }

        /// <summary>
        /// 操作人Id(0 when not given)
        /// </summary>
        public long OperatorId { get; private set; }
    }
}
