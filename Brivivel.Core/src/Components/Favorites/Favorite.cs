using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Favorites
{
    /// <summary>
    /// 收藏：一个用户收藏的一个对象（ReferenceId 与 ReferenceTenantTypeId）。
    /// </summary>
    [Serializable]
    [TableName("Favorite")]
    [PrimaryKey("Id", autoIncrement = true)]
    [CacheSetting(true, PropertyNamesOfArea = "UserId")]
    public class Favorite : IEntity
    {
        /// <summary>
        /// 新建收藏，创建时间为当前 UTC 时间。
        /// </summary>
        public static Favorite New()
        {
            return new Favorite { DateCreated = DateTime.UtcNow };
        }

        public long Id { get; set; }

        /// <summary>
        /// 收藏者的用户ID
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 被收藏对象的ID
        /// </summary>
        public long ReferenceId { get; set; }

        /// <summary>
        /// 被收藏对象的租户类型ID
        /// </summary>
        public string ReferenceTenantTypeId { get; set; }

        /// <summary>
        /// 收藏项Key（FavoriteItemKeys）
        /// </summary>
        public string FavoriteItemKey { get; set; }

        /// <summary>
        /// 收藏时间
        /// </summary>
        public DateTime DateCreated { get; set; }

        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
