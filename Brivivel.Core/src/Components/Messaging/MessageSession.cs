using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Messaging
{
    /// <summary>
    /// A chat session: between two users (OwnerType User, OwnerId the other user) or of a team
    /// (OwnerType the team's tenant type, OwnerId the team).
    /// </summary>
    [Serializable]
    [CacheSetting(true)]
    [TableName("MessageSession")]
    [PrimaryKey("Id", autoIncrement = true)]
    public class MessageSession : IEntity
    {
        public long Id { get; set; }

        /// <summary>
        /// 会话创建人
        /// </summary>
        public long UserId { get; set; }

        public long OwnerId { get; set; }

        public string OwnerType { get; set; }

        /// <summary>
        /// 最后一条消息Id
        /// </summary>
        public long LastMessageId { get; set; }

        /// <summary>
        /// 最后一条消息日期
        /// </summary>
        public DateTime LastMessageDate { get; set; }

        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
