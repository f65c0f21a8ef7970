/*
 * Recommendation type entity in the RecommendType table, with cache entries grouped by
 * TenantTypeId.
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
    /// Id is a string key the caller must assign, since the primary key is not auto-increment.
    /// </summary>
    [Serializable]
    [TableName("RecommendType")]
    [PrimaryKey("Id", autoIncrement = false)]
    [CacheSetting(true, PropertyNamesOfArea = "TenantTypeId")]
    public class RecommendType : IEntity
    {
        /// <summary>
        /// Sets Name and Description to empty strings and DateCreated to the current UTC time; Id
        /// and TenantTypeId stay null.
        /// </summary>
        public static RecommendType New()
        {
            var recommendType = new RecommendType
            {
                Name = string.Empty,
                Description = string.Empty,
                DateCreated = DateTime.UtcNow,
            };
            return recommendType;
        }
        /// <summary>
        /// The complemented flag keeps every SQL behavior except Update, so Id is not written when
        /// a row is updated.
        /// </summary>
        [SqlBehavior(~SqlBehaviorFlags.Update)]
        public string Id { get; set; }
        public string TenantTypeId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool HasFeaturedImage { get; set; }

        public DateTime DateCreated { get; set; }


        object IEntity.EntityId
        {
            get
            {
                return Id;
            }
        }
    }
}
