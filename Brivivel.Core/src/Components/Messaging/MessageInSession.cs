using System;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Messaging
{
    /// <summary>
    /// Puts a message into a session; raised as the event of a sent message.
    /// </summary>
    [Serializable]
    [TableName("MessageInSession")]
    [PrimaryKey("Id", autoIncrement = true)]
    public class MessageInSession : IEntity
    {
        public long Id { get; set; }

        public long SessionId { get; set; }

        public long MessageId { get; set; }

        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
