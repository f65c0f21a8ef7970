/*
 * Declares announcement queries on top of the generic repository: one paged by tenant type and
 * owner, one paged by owner with optional filters.
 */
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;
using System;
namespace Brivivel.Core.Components.Announcements.Repositories
{
    public interface IAnnouncementRepository : IRepository<Announcement>
    {
        PagingDataSet<Announcement> GetAnnouncements(string tenantTypeId, long ownerId, int pageSize, int pageIndex);
        /// <summary>
        /// Every filter but ownerId is optional, so callers name only what they need; pageSize
        /// defaults to 20 and pageIndex to 1.
        /// </summary>
        PagingDataSet<Announcement> GetAnnouncements(long ownerId, string keyword = null, DateTime? startDate_Expired = null, DateTime? endDate_Expired = null, DateTime? startDate_Update = null, DateTime? endDate_Update = null, Announcement_Status? status = null, int pageSize = 20, int pageIndex = 1);
    }
}
