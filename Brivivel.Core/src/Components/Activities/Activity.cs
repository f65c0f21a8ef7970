/*
 * Defines the activity record stored in the Activity table, with its auto-increment key exposed
 * through IEntity and cache areas declared on OwnerId and UserId. It also defines a lazily created
 * singleton for activity item keys that has no other members.
 */
using System;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;
using Brivivel.Database.Paging;
using Brivivel.Caching;
using Brivivel.Core.Data;

namespace Brivivel.Core.Components.Activities
{
    [Serializable]
    [TableName("Activity")]
    [PrimaryKey("Id", autoIncrement = true)]
    [CacheSetting(true, PropertyNamesOfArea = "OwnerId, UserId")]
    public class Activity : IEntity
    {
        /// <summary>
        /// The setter is protected, so the persistence layer fills the auto-increment key.
        /// ActivityService.Generate reads it right after Insert to write the inbox rows.
        /// </summary>
        public long Id { get; protected set; }
        public long OwnerId { get; set; }
        public string OwnerType { get; set; }
        public string ActivityItemKey { get; set; }
        public int ApplicationId { get; set; }
        public long UserId { get; set; }
        public long SourceId { get; set; }
        public string SourceTenantTypeId { get; set; }
        public long ReferenceId { get; set; }
        public string ReferenceTenantTypeId { get; set; }
        public bool IsInSiteBox { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime LastModified { get; set; }

        #region IEntity 成员

        object IEntity.EntityId
        {
            get { return Id; }
        }

        #endregion

        /// <summary>
        /// MemberwiseClone makes a shallow copy. Every property is a value type or an immutable
        /// string, so the copy shares no mutable state with the original.
        /// </summary>
        public Activity Clone()
        {
            return this.MemberwiseClone() as Activity;
        }
    }

    public class ActivityItemKeys
    {
        private static volatile ActivityItemKeys _instance = null;
        private static readonly object lockObject = new object();

        /// <summary>
        /// Double-checked locking: the volatile field and the second null test inside the lock make
        /// sure only one instance is created, even when threads race on first use.
        /// </summary>
        public static ActivityItemKeys Instance()
        {
            if (_instance == null)
            {
                lock (lockObject)
                {
                    if (_instance == null)
                    {
                        _instance = new ActivityItemKeys();
                    }
                }
            }
            return _instance;
        }

        private ActivityItemKeys()
        {

        }
    }
}
