/*
 * A total for one kind of count on one object, stored in the table Counts with an auto-increment
 * Id. The counting repository changes StatisticsCount and reads it back by tenant type, count type
 * and object id.
 */
using System;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Counting
{
    /// <summary>
    /// 一个对象的一种计数的总数（TenantTypeId、CountType、ObjectId 唯一）。
    /// </summary>
    [Serializable]
    [TableName("Counts")]
    [PrimaryKey("Id", autoIncrement = true)]
    public class CountEntity : IEntity
    {
        /// <summary>
        /// The lookup key is the triple of TenantTypeId, CountType and ObjectId, not this Id.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 租户类型ID
        /// </summary>
        public string TenantTypeId { get; set; }

        /// <summary>
        /// 计数类型
        /// </summary>
        public string CountType { get; set; }

        /// <summary>
        /// 计数对象ID
        /// </summary>
        public long ObjectId { get; set; }

        /// <summary>
        /// 计数
        /// </summary>
        public int StatisticsCount { get; set; }

        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
