/*
 * Maps one SystemData row, keyed by a DataKey string that callers supply (not auto-incremented). A
 * row holds a whole-number value and a decimal value side by side, and each repository upsert adds
 * to one of them.
 */
using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.SystemDatas
{
    /// <summary>
    /// 系统数据：全站的一项统计数据（SystemDataKeys），如系统发放的交易积分。
    /// </summary>
    [Serializable]
    [TableName("SystemData")]
    [PrimaryKey("DataKey", autoIncrement = false)]
    [CacheSetting(true)]
    public class SystemData : IEntity
    {
        /// <summary>
        /// 数据Key
        /// </summary>
        public string DataKey { get; set; }

        /// <summary>
        /// 数字型数据
        /// </summary>
        public long LongValue { get; set; }

        /// <summary>
        /// 小数型数据
        /// </summary>
        public decimal DecimalValue { get; set; }

        object IEntity.EntityId
        {
            get { return DataKey; }
        }
    }
}
