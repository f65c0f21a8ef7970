/*
 * Maps an advertising position to the AdvertisingPosition table, with caching enabled and a string
 * key that is not auto-incremented.
 */
using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Advertisements
{
    [Serializable]
    [PrimaryKey("Id", autoIncrement = false)]
    [TableName("AdvertisingPosition")]
    [CacheSetting(true)]
    public class AdvertisingPosition : IEntity
    {
        /// <summary>
        /// Only Description and FeaturedImage are preset, both to empty strings. Id stays null,
        /// Width and Height stay 0 and IsEnable stays false. Because the key is not generated, the
        /// caller must assign Id before saving.
        /// </summary>
        public static AdvertisingPosition New()
        {
            var position = new AdvertisingPosition
            {
                Description = string.Empty,
                FeaturedImage = string.Empty
            };
            return position;
        }

        public string Id { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 广告位图片
        /// </summary>
        public string FeaturedImage { get; set; }

        /// <summary>
        /// 宽度
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 高度
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// 是否开启
        /// </summary>
        public bool IsEnable { get; set; }

        #region IEntity 成员

        object IEntity.EntityId
        {
            get { return Id; }
        }

        #endregion
    }
}
