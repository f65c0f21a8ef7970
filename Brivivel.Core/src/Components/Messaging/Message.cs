using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;
using Brivivel.Miscellaneous;

namespace Brivivel.Core.Components.Messaging
{
    /// <summary>
    /// A chat message; MessageInSession puts it into a session.
    /// </summary>
    [Serializable]
    [CacheSetting(true)]
    [TableName("Message")]
    [PrimaryKey("Id", autoIncrement = true)]
    public class Message : IEntity
    {
        public long Id { get; set; }

        /// <summary>
        /// 发送人
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// 附件：JSON 对象，键为 image、audio、video、file，值为附件Id列表
        /// </summary>
        public string Attachments { get; set; }

        public DateTime DateCreated { get; set; }

        /// <summary>
        /// 发送途径
        /// </summary>
        public ClientType PostWay { get; set; }

        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
