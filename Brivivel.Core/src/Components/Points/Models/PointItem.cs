/*
 * Maps a PointItem row: the experience, reputation and trade points that one user action is worth,
 * keyed by the string ItemKey. PointService reads an item by key. For users, positive amounts are
 * clipped to each category's daily quota. For teams, the item's amounts are applied unchanged.
 */
using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Points.Models
{
    /// <summary>
    /// 积分项目：一种用户行为（PointItemKeys）奖励或扣除的经验、威望和交易积分。
    /// </summary>
    [Serializable]
    [CacheSetting(true, ExpirationPolicy = EntityCacheExpirationPolicies.Modified)]
    [TableName("PointItem"), PrimaryKey("ItemKey", autoIncrement = false)]
    public class PointItem : IEntity
    {
        /// <summary>
        /// 积分项目Key
        /// </summary>
        public string ItemKey { get; set; }

        /// <summary>
        /// 所属应用ID
        /// </summary>
        public int ApplicationId { get; set; }

        /// <summary>
        /// 积分项目名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// Used by PointService.GetPointItems, whose summary says items are listed in DisplayOrder
        /// order.
        /// </summary>
        public int DisplayOrder { get; set; }

        /// <summary>
        /// 经验积分
        /// </summary>
        public int ExperiencePoints { get; set; }

        /// <summary>
        /// 威望积分
        /// </summary>
        public int ReputationPoints { get; set; }

        /// <summary>
        /// 交易积分
        /// </summary>
        public int TradePoints { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Returns ItemKey, matching the PrimaryKey attribute with autoIncrement off.
        /// </summary>
        object IEntity.EntityId
        {
            get { return ItemKey; }
        }
    }
}
