/*
 * Maps one row of the Announcement table, keyed by an auto-increment Id and cached with OwnerId as
 * its area, and exposes a hit count read live from the counting service.
 */
using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Announcements
{
    [Serializable]
    [PrimaryKey("Id", autoIncrement = true), TableName("Announcement"), CacheSetting(true, PropertyNamesOfArea = "OwnerId")]
    public class Announcement: IEntity
    {
        /// <summary>
        /// Filled in after insert because the key is auto-increment; AnnouncementService.Create
        /// reads it right after Insert to set DisplayOrder.
        /// </summary>
        public long Id { get; protected set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string Url { get; set; }
        public long UserId { get; set; }
        public long OwnerId { get; set; }
        public string TenantTypeId { get; set; }
        public long DisplayOrder { get; set; }

        public DateTime? DateExpired { get; set; }
        [SqlBehavior(SqlBehaviorFlags.Insert)]
        public DateTime DateCreated { get; set; }
        public DateTime LastModified { get; set; }


        #region
        object IEntity.EntityId
        {
            get { return Id; }
        }
        #endregion

        [Ignore]
        public int HitTimes
        {
            // Not a column: every read resolves CountService and fetches the hit count stored
            // under the Announcement tenant type for this Id.
            get
            {
                Components.Counting.CountService countService = Environment.DIContainer.Resolve<Components.Counting.CountService>();
                return countService.Get(TenantTypeIdsExtensions.Announcement(TenantTypes.TenantTypeIds.Instance()), Components.Counting.CountTypes.Instance().HitCount(), this.Id);
            }
        }
    }
}
