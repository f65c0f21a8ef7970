/*
 * Declares reminder storage: one reminder per user, object and tenant type, a tenant's reminders,
 * a user's reminders unpaged or paged, and staged reminders selected by an int later.
 */
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;
using System.Collections.Generic;

namespace Brivivel.Core.Components.Reminder.Repositories
{
    public interface IReminderRepository : IRepository<Reminder>
    {
        Reminder Get(long userId, long objectId, string tenantTypeId);

        IEnumerable<Reminder> GetStagedReminders(int later);

        IEnumerable<Reminder> GetTenantReminders(long tenantId, string tenantTypeId);

        IEnumerable<Reminder> GetUserReminders(long userId);

        PagingDataSet<Reminder> GetUserReminders(long userId, int pageSize, int pageIndex);
    }
}
