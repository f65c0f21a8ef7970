/*
 * Maps a row of the UserInSession table that pairs a user with a session and holds a message id,
 * with an auto-increment Id as its entity key and cache areas keyed by UserId.
 */
using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Messaging
{
    [Serializable]
    [CacheSetting(true, PropertyNamesOfArea = "UserId")]
    [TableName("UserInSession")]
    [PrimaryKey("Id", autoIncrement = true)]
    public class UserInSession : IEntity
    {
        public long Id { get; set; }

        public long SessionId { get; set; }

        public long UserId { get; set; }

        public long LastReadMessageId { get; set; }

        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
