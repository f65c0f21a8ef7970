/*
 * Maps one row of the Follow table, in which UserId follows FollowedUserId, Id is auto-incremented
 * by the database, and caching is partitioned by the UserId area.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlTypes;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;
using Brivivel.Caching;

namespace Brivivel.Core.Components.Following
{
    [Serializable]
    [TableName("Follow")]
    [PrimaryKey("Id", autoIncrement = true)]
    [CacheSetting(true, PropertyNamesOfArea = "UserId")]
    public class Follow : IEntity
    {
        public long Id { get; protected set; }
        
        public long UserId { get; set; }

        public long FollowedUserId { get; set; }

        /// <summary>
        /// FollowService keeps this true on both rows while each user follows the other.
        /// </summary>
        public bool IsMutual { get; set; }

        public System.DateTime DateCreated { get; set; }

        object IEntity.EntityId { get { return Id; } }
    }
}
