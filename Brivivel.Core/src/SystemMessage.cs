using System;

namespace Brivivel.Core
{
    /// <summary>
    /// 系统消息页显示的消息（标题、正文、类型），经 TempData 带到下一个请求。
    /// </summary>
    [Serializable]
    public class SystemMessage
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 正文
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// 消息类型
        /// </summary>
        public SystemMessageType SystemMessageType { get; set; }
    }
}
