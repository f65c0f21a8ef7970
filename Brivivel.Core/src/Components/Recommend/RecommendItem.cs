/*
 * Holds one recommended object or link under a recommend type. It maps to the RecommendItem table
 * with an auto-increment Id, and its cache is split into areas by RecommendTypeId. New() builds a
 * starting item whose text fields are empty strings and whose DateCreated is the current UTC time.
 * IEntity.EntityId exposes Id as the entity key.
 */
namespace Brivivel.Core.Components.Recommend
{
    #region using

    using System;
    using Brivivel.Caching;
    using Brivivel.Database.Entities;
    using Brivivel.Database.PetaPoco;

    #endregion

    /// <summary>
    /// 推荐项：推荐到某推荐类别（RecommendTypeId）的一个对象或链接。
    /// </summary>
    [Serializable]
    [TableName("RecommendItem")]
    [PrimaryKey("Id", autoIncrement = true)]
    [CacheSetting(true, PropertyNamesOfArea = "RecommendTypeId")]
    public class RecommendItem : IEntity
    {
        /// <summary>
        /// 新建推荐项：文本为空串，创建时间为当前 UTC 时间。
        /// </summary>
        public static RecommendItem New()
        {
            // Ids, DisplayOrder and IsLink keep their defaults of 0 and false. FeaturedImage and
            // ExpiredDate stay null, so a new item has no title image and does not expire until
            // one is set.
            return new RecommendItem
            {
                ItemName = string.Empty,
                ReferrerName = string.Empty,
                LinkAddress = string.Empty,
                DateCreated = DateTime.UtcNow
            };
        }

        /// <summary>
        /// The key is auto-incremented, so the database assigns it on insert; it is 0 before that.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 被推荐对象的租户类型ID
        /// </summary>
        public string TenantTypeId { get; set; }

        /// <summary>
        /// 推荐类别ID
        /// </summary>
        public string RecommendTypeId { get; set; }

        /// <summary>
        /// 被推荐对象的ID
        /// </summary>
        public long ItemId { get; set; }

        /// <summary>
        /// 推荐标题
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 标题图（附件ID）
        /// </summary>
        public long? FeaturedImage { get; set; }

        /// <summary>
        /// 推荐人ID
        /// </summary>
        public long ReferrerId { get; set; }

        /// <summary>
        /// 推荐人名称
        /// </summary>
        public string ReferrerName { get; set; }

        /// <summary>
        /// 被推荐内容的作者（或被推荐的用户）ID
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 截止日期（UTC），null 为不过期
        /// </summary>
        public DateTime? ExpiredDate { get; set; }

        /// <summary>
        /// 是否是链接
        /// </summary>
        public bool IsLink { get; set; }

        /// <summary>
        /// 链接地址
        /// </summary>
        public string LinkAddress { get; set; }

        public long DisplayOrder { get; set; }

        public DateTime DateCreated { get; set; }

        /// <summary>
        /// An explicit implementation, so the key can only be reached through IEntity, where it is
        /// returned as a boxed long.
        /// </summary>
        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
