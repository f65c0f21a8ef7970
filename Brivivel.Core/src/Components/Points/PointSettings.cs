/*
 * Holds the point settings as one entity whose key is the class's full type name, so every
 * instance has the same key.
 */
using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;

namespace Brivivel.Core.Components.Points
{
    /// <summary>
    /// 积分设置。
    /// </summary>
    [Serializable]
    [CacheSetting(true)]
    public class PointSettings : IEntity
    {
        /// <summary>
        /// Both coefficients start at 1, so each kind counts in full until changed; TransactionTax
        /// starts at 0.
        /// </summary>
        public PointSettings()
        {
            ExperiencePointsCoefficient = 1;
            ReputationPointsCoefficient = 1;
        }

        /// <summary>
        /// 经验积分在综合积分中的系数
        /// </summary>
        public float ExperiencePointsCoefficient { get; set; }

        /// <summary>
        /// 威望积分在综合积分中的系数
        /// </summary>
        public float ReputationPointsCoefficient { get; set; }

        /// <summary>
        /// 交易税（百分比）
        /// </summary>
        public int TransactionTax { get; set; }

        object IEntity.EntityId
        {
            // A fixed key rather than a stored id: every PointSettings instance reports the same
            // EntityId.
            get { return typeof(PointSettings).FullName; }
        }
    }
}
