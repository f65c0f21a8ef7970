/*
 * Maps one PointRecord row, which PointService.AddUserPoint writes after each user point change.
 * PointRecordRepository sums its three point columns over today's income rows to enforce daily
 * quotas, pages the rows for listing, and deletes rows past an age.
 */
using System;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Points.Models
{
    /// <summary>
    /// 积分记录：一次积分变化（UserId 为 0 的是系统的记录）。
    /// </summary>
    [Serializable]
    [TableName("PointRecord"), PrimaryKey("Id", autoIncrement = true)]
    public class PointRecord : IEntity
    {
        /// <summary>
        /// 新建积分记录，创建时间为当前 UTC 时间。
        /// </summary>
        public static PointRecord New()
        {
            // DateCreated is stamped in UTC here because GetTodayIncome and CleanPointRecords
            // compare it with UTC times.
            return new PointRecord { PointItemName = string.Empty, Description = string.Empty, DateCreated = DateTime.UtcNow };
        }

        public long Id { get; set; }

        public long UserId { get; set; }

        /// <summary>
        /// 积分项目名称
        /// </summary>
        public string PointItemName { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The three point columns are named like the PointCategoryKeys values, because
        /// GetTodayIncome puts the category key into the SQL as the column to sum.
        /// </summary>
        public int ExperiencePoints { get; set; }

        public int ReputationPoints { get; set; }

        public int TradePoints { get; set; }

        /// <summary>
        /// 是否收入（积分增加）
        /// </summary>
        public bool IsIncome { get; set; }

        public DateTime DateCreated { get; set; }

        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
