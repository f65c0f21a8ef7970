/*
 * Maps one row of the OwnerData table: a single named value for one owner, held as a long and a
 * decimal, with an auto-increment Id. OwnerDataRepository finds rows by owner, tenant type and
 * data key, and adds to LongValue in place.
 */
using System;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.OwnerDatas
{
    /// <summary>
    /// 拥有者数据：一个拥有者（用户、团队……）的一项统计数据（OwnerDataKeys），如积分、关注数。
    /// </summary>
    [Serializable]
    [TableName("OwnerData")]
    [PrimaryKey("Id", autoIncrement = true)]
    public class OwnerData : IEntity
    {
        public long Id { get; set; }

        /// <summary>
        /// 拥有者ID
        /// </summary>
        public long OwnerId { get; set; }

        /// <summary>
        /// 拥有者的租户类型ID
        /// </summary>
        public string TenantTypeId { get; set; }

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

        /// <summary>
        /// This is an explicit interface implementation, so the key is reachable only through
        /// IEntity and equals the auto-increment Id.
        /// </summary>
        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
