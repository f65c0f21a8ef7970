/*
 * A serializable, cached entity for one advertisement row in the table Advertising, with an
 * auto-increment Id. The link rows in AdvertisingsInPositions say which positions show it.
 * AdvertisingService and AdvertisingRepository set its timestamps and display order when it is
 * saved.
 */
using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Advertisements
{
    /// <summary>
    /// 广告：投放到一个或多个广告位（AdvertisingPosition）的一段内容。
    /// </summary>
    [Serializable]
    [PrimaryKey("Id", autoIncrement = true)]
    [TableName("Advertising")]
    [CacheSetting(true)]
    public class Advertising : IEntity
    {
        /// <summary>
        /// 新建广告：文本为空串、启用，创建时间为当前 UTC 时间。
        /// </summary>
        public static Advertising New()
        {
            // Both timestamps come from separate DateTime.UtcNow calls, so they can differ by a
            // few ticks. AdvertisingType, StartDate, EndDate and DisplayOrder keep their defaults,
            // and null dates mean no time limit.
            return new Advertising
            {
                Name = string.Empty,
                Body = string.Empty,
                TextStyle = string.Empty,
                IsEnable = true,
                DateCreated = DateTime.UtcNow,
                LastModified = DateTime.UtcNow
            };
        }

        public long Id { get; set; }

        /// <summary>
        /// 广告名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 广告类型
        /// </summary>
        public AdvertisingType AdvertisingType { get; set; }

        /// <summary>
        /// 广告内容
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// 文字样式
        /// </summary>
        public string TextStyle { get; set; }

        /// <summary>
        /// 开始时间（UTC），null 为不限
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// 结束时间（UTC），null 为不限
        /// </summary>
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool IsEnable { get; set; }

        /// <summary>
        /// Lists sort ascending on this value. AdvertisingRepository.Insert sets it to the new Id,
        /// so an ad saved as Id 42 gets 42 and is listed after older ads. ChangeDisplayOrder swaps
        /// it between two ads.
        /// </summary>
        public long DisplayOrder { get; set; }

        public DateTime DateCreated { get; set; }

        public DateTime LastModified { get; set; }

        /// <summary>
        /// The cache and repository key is the auto-increment Id.
        /// </summary>
        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
