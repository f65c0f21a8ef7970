using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Categories
{
    /// <summary>
    /// The cache areas are keyed by Id, UserId and ParentId, and the repository bumps these
    /// versions to invalidate cached lists.
    /// </summary>
    [Serializable]
    [CacheSetting(true, PropertyNamesOfArea = "Id,UserId,ParentId")]
    [TableName("Category")]
    [PrimaryKey("Id", autoIncrement = true)]
    public class Category : SerializablePropertiesBase, IEntity
    {
        #region Property
        public long Id { get; protected set; }
        public long ParentId { get; set; }
        /// <summary>
        /// Ancestor ids between slashes, ending in "/", for example "/3/7/"; it does not include
        /// the category's own id.
        /// </summary>
        public string Path { get; set; }
        public int Depth { get; set; }
        public long UserId { get; set; }
        public string TenantTypeId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public long DisplayOrder { get; set; }
        #endregion

        #region IEntity
        object IEntity.EntityId
        {
            get { return Id; }
        }
        #endregion
    }
}
