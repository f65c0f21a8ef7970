using System;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Counting
{
    /// <summary>
    /// 一个对象的一种计数在一天（UTC 日期）内的变化，阶段计数由它累加。
    /// </summary>
    [Serializable]
    [TableName("CountsPerDay")]
    [PrimaryKey("Id", autoIncrement = true)]
    public class CountPerDayEntity : IEntity
    {
        public long Id { get; set; }

        public string TenantTypeId { get; set; }

        public string CountType { get; set; }

        public long ObjectId { get; set; }

        /// <summary>
        /// 计数日期
        /// </summary>
        public DateTime ReferenceDate { get; set; }

        public int StatisticsCount { get; set; }

        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
