namespace Brivivel.Events
{
    /// <summary>
    /// Event bus of one sender type with <see cref="CommonEventArgs"/>.
    /// </summary>
    public class EventBus<TSender>
    {
        private static readonly EventBus<TSender> instance = new EventBus<TSender>();

        protected EventBus()
        {
        }

        /// <summary>
        /// 获取唯一实例
        /// </summary>
        public static EventBus<TSender> Instance()
        {
            return instance;
        }

        /// <summary>
        /// 操作执行前的事件
        /// </summary>
        public event CommonEventHandler<TSender, CommonEventArgs> Before;

        /// <summary>
        /// 操作执行后的事件
        /// </summary>
        public event CommonEventHandler<TSender, CommonEventArgs> After;

        /// <summary>
        /// 触发操作执行前的事件
        /// </summary>
        public void OnBefore(TSender sender, CommonEventArgs eventArgs)
        {
            Before?.Invoke(sender, eventArgs);
        }

        /// <summary>
        /// 触发操作执行后的事件
        /// </summary>
        public void OnAfter(TSender sender, CommonEventArgs eventArgs)
        {
            After?.Invoke(sender, eventArgs);
        }
    }
}
