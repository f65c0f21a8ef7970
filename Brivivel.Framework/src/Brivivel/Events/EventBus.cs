namespace Brivivel.Events
{
    /// <summary>
    /// Event bus of one sender type with its own event-args type: services raise Before/After, event modules attach handlers.
    /// </summary>
    public class EventBus<TSender, TEventArgs>
    {
        private static readonly EventBus<TSender, TEventArgs> instance = new EventBus<TSender, TEventArgs>();

        protected EventBus()
        {
        }

        /// <summary>
        /// 获取唯一实例
        /// </summary>
        public static EventBus<TSender, TEventArgs> Instance()
        {
            return instance;
        }

        /// <summary>
        /// 操作执行前的事件
        /// </summary>
        public event CommonEventHandler<TSender, TEventArgs> Before;

        /// <summary>
        /// 操作执行后的事件
        /// </summary>
        public event CommonEventHandler<TSender, TEventArgs> After;

        /// <summary>
        /// 触发操作执行前的事件
        /// </summary>
        public void OnBefore(TSender sender, TEventArgs eventArgs)
        {
            Before?.Invoke(sender, eventArgs);
        }

        /// <summary>
        /// 触发操作执行后的事件
        /// </summary>
        public void OnAfter(TSender sender, TEventArgs eventArgs)
        {
            After?.Invoke(sender, eventArgs);
        }
    }
}
