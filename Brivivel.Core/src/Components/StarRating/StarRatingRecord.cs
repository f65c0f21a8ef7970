/*
 * Maps one StarRatingRecord row, which holds one user's score for one object and is keyed by an
 * auto-increment Id. StarRatingService checks the 1 to 5 range before it builds a record; this
 * class does not check it.
 */
using System;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.StarRating
{
    /// <summary>
    /// 星级评价记录：一个用户给一个对象打的分（1 到 5 星）。
    /// </summary>
    [Serializable]
    [TableName("StarRatingRecord")]
    [PrimaryKey("Id", autoIncrement = true)]
    public class StarRatingRecord : IEntity
    {
        public long Id { get; set; }

        public long UserId { get; set; }

        /// <summary>
        /// 被评价对象ID
        /// </summary>
        public long ObjectId { get; set; }

        /// <summary>
        /// 被评价对象的租户类型ID
        /// </summary>
        public string TenantTypeId { get; set; }

        /// <summary>
        /// 被评价对象的拥有者ID
        /// </summary>
        public long OwnerId { get; set; }

        /// <summary>
        /// 分值（1 到 5）
        /// </summary>
        public int Rating { get; set; }

        public DateTime DateCreated { get; set; }

        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
