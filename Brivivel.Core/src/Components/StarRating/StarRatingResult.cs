/*
 * Maps the rating totals of one object. Only the count and the sum are stored; the average is
 * worked out when it is read, and the Ignore attribute keeps it out of the table mapping.
 */
using System;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.StarRating
{
    /// <summary>
    /// 星级评价结果：一个对象所得评价的汇总。
    /// </summary>
    [Serializable]
    [TableName("StarRatingResult")]
    [PrimaryKey("Id", autoIncrement = true)]
    public class StarRatingResult : IEntity
    {
        public long Id { get; set; }

        public long ObjectId { get; set; }

        public string TenantTypeId { get; set; }

        public long OwnerId { get; set; }

        /// <summary>
        /// 评价次数
        /// </summary>
        public int RatingCount { get; set; }

        /// <summary>
        /// 总分
        /// </summary>
        public long RatingSum { get; set; }

        /// <summary>
        /// 平均分
        /// </summary>
        [Ignore]
        public double AverageRating
        {
            // With no ratings the average is 0; for example, RatingSum 14 over RatingCount 4 gives
            // 3.5.
            get { return RatingCount > 0 ? (double)RatingSum / RatingCount : 0; }
        }

        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
