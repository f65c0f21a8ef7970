namespace Brivivel.OpenApi.Models
{
    /// <summary>
    /// 发送的消息：会话Id，或会话的拥有者（用户或团队）
    /// </summary>
    public class MessageApiModel
    {
        /// <summary>会话Id</summary>
        public long SessionId { get; set; }

        /// <summary>会话拥有者Id</summary>
        public long OwnerId { get; set; }

        /// <summary>会话拥有者的租户类型</summary>
        public string OwnerType { get; set; }

        /// <summary>消息内容</summary>
        public string Body { get; set; }
    }
}
