/*
 * Maps a point category to the PointCategory table. It is keyed by a caller-supplied CategoryKey
 * instead of a generated one, with entity caching that expires on modification. The explicit
 * EntityId returns that key.
 */
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;
using System;

namespace Brivivel.Core.Components.Points.Models
{
    [Serializable]
    [CacheSetting(true, ExpirationPolicy = EntityCacheExpirationPolicies.Modified)]
    [TableName("PointCategory"), PrimaryKey("CategoryKey", autoIncrement = false)]
    public class PointCategory : IEntity
    {
        public string CategoryKey { get; set; }
        public string CategoryName { get; set; }
        public string Unit { get; set; }
        public int QuotaPerDay { get; set; }
        public string Description { get; set; }
        public int DisplayOrder { get; set; }

        object IEntity.EntityId
        {
            get { return CategoryKey; }
        }
    }
}
