/*
 * Reads reminder rows with where clauses only; the select list and table come from the Reminder
 * mapping. The staged query feeds the reminder queue. It returns effective reminders that have a
 * non-null DateNextRemind that has not passed yet, earliest first. User listings show the newest
 * DateRemind first; tenant listings are in Id order.
 */
using System;
using System.Collections.Generic;
using Brivivel.Database.Paging;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Reminder.Repositories
{
    /// <summary>
    /// Reminders; DateNextRemind holds the UTC time at which a reminder is to be sent.
    /// </summary>
    public class ReminderRepository : Repository<Reminder>, IReminderRepository
    {
        public Reminder Get(long userId, long objectId, string tenantTypeId)
        {
            // Returns null when the user has no reminder on the object, and the first row returned
            // when several match.
            var sql = Sql.Builder.Where("UserId = @0", userId).Where("ObjectId = @0", objectId).Where("TenantTypeId = @0", tenantTypeId);
            return CreateDAO().FirstOrDefault<Reminder>(sql);
        }

        /// <summary>
        /// The next `later` effective reminders still to be sent, the earliest first.
        /// </summary>
        public IEnumerable<Reminder> GetStagedReminders(int later)
        {
            // Reminders whose DateNextRemind is already before now are left out. Ordering by Id
            // after DateNextRemind gives reminders due at the same moment a fixed order.
            var sql = Sql.Builder
                .Where("IsEffective = @0", true)
                .Where("Ahead >= 0")
                .Where("DateNextRemind IS NOT NULL AND DateNextRemind >= @0", DateTime.UtcNow)
                .OrderBy("DateNextRemind", "Id");
            // This reads page 1 with a page size of later, so it returns at most later reminders;
            // for example, later = 50 gives the 50 soonest.
            return CreateDAO().Fetch<Reminder>(1, later, sql);
        }

        public IEnumerable<Reminder> GetTenantReminders(long tenantId, string tenantTypeId)
        {
            var sql = Sql.Builder.Where("ObjectId = @0", tenantId).Where("TenantTypeId = @0", tenantTypeId).OrderBy("Id");
            return CreateDAO().Fetch<Reminder>(sql);
        }

        /// <summary>
        /// The unpaged form of the same newest-first user listing.
        /// </summary>
        public IEnumerable<Reminder> GetUserReminders(long userId)
        {
            var sql = Sql.Builder.Where("UserId = @0", userId).OrderBy("DateRemind DESC", "Id DESC");
            return CreateDAO().Fetch<Reminder>(sql);
        }

        public PagingDataSet<Reminder> GetUserReminders(long userId, int pageSize, int pageIndex)
        {
            var sql = Sql.Builder.Where("UserId = @0", userId).OrderBy("DateRemind DESC", "Id DESC");
            return GetPagingEntities(pageSize, pageIndex, sql);
        }
    }
}
