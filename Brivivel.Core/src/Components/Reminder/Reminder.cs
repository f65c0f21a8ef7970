/*
 * Reminder entity stored in the Reminder table, with cache entries grouped by UserId.
 */
namespace Brivivel.Core.Components.Reminder
{
    #region using

    using System;
    using Brivivel.Caching;
    using Brivivel.Database.Entities;
    using Brivivel.Database.PetaPoco;
    #endregion

    [Serializable]
    [TableName("Reminder")]
    [PrimaryKey("Id", autoIncrement = true)]
    [CacheSetting(true, PropertyNamesOfArea = "UserId")]
    public class Reminder : IEntity
    {
        /// <summary>
        /// Auto-increment key assigned by the database; the protected setter keeps ordinary callers
        /// from setting it.
        /// </summary>
        public long Id { get; protected set; }

        public long UserId { get; set; }

        public long ObjectId { get; set; }
        
        public string TenantTypeId { get; set; }

        public string Body { get; set; }

        public DateTime DateRemind { get; set; }

        public ReminderType Ahead { get; set; }

        /// <summary>
        /// Nullable, so a reminder can exist without a next reminder time.
        /// </summary>
        public DateTime? DateNextRemind { get; set; }

        public ReminderPeriod Period { get; set; }

        public bool IsEffective { get; set; }

        /// <summary>
        /// Exposes Id as the generic entity key that IEntity requires.
        /// </summary>
        object IEntity.EntityId
        {
            get
            {
                return Id;
            }
        }
    }
}
