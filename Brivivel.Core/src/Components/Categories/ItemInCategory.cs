/*
 * Link row joining one item id to one category id. Its cache areas on ItemId and CategoryId are
 * the ones the link repository bumps when links are cleared.
 */
using System;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;
using Brivivel.Caching;

namespace Brivivel.Core.Components.Categories
{
    [Serializable]
    [CacheSetting(true,PropertyNamesOfArea = "ItemId,CategoryId")]
    [TableName("ItemInCategory")]
    [PrimaryKey("Id", autoIncrement = true)]
    public class ItemInCategory : IEntity
    {
        #region Property
        public long Id { get; protected set; }
        public long CategoryId { get; set; }
        public long ItemId { get; set; }
        #endregion

        #region IEntity
        object IEntity.EntityId
        {
            get { return Id; }
        }
        #endregion
    }
}
