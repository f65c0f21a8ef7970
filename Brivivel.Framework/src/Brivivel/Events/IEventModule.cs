namespace Brivivel.Events
{
    /// <summary>
    /// A module that attaches its handlers to event buses; MvcApplication calls RegisterEventHandler once at start.
    /// </summary>
    public interface IEventModule
    {
        /// <summary>
        /// 注册事件处理程序
        /// </summary>
        void RegisterEventHandler();
    }
}
