namespace Brivivel.Events
{
    /// <summary>
    /// Names of the operations an event reports; Core and the modules add their own names through extension methods.
    /// </summary>
    public class EventOperationType
    {
        private static readonly EventOperationType instance = new EventOperationType();

        private EventOperationType()
        {
        }

        /// <summary>
        /// 获取唯一实例
        /// </summary>
        public static EventOperationType Instance()
        {
            return instance;
        }

        /// <summary>
        /// 创建
        /// </summary>
        public string Create()
        {
            return "Create";
        }

        /// <summary>
        /// 更新
        /// </summary>
        public string Update()
        {
            return "Update";
        }

        /// <summary>
        /// 删除
        /// </summary>
        public string Delete()
        {
            return "Delete";
        }
    }
}
