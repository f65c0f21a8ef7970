namespace Brivivel.Core.Components.Messaging
{
    /// <summary>
    /// 消息类型
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// 通知
        /// </summary>
        Notice = 0,
        /// <summary>
        /// 消息
        /// </summary>
        Message = 1,
        /// <summary>
        /// 提醒
        /// </summary>
        Reminder = 2
    }
}
