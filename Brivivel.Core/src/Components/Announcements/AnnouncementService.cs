/*
 * Business operations for announcements, layered over IAnnouncementRepository: creation sets
 * timestamps and ordering, updates refresh LastModified, and list queries choose the owner and
 * tenant type. Site-wide and admin lists are scoped to the company returned by OrganizationService
 * under the Organization tenant type. Expiry is a date, not a flag, so ChangeToExpired only moves
 * DateExpired to now. The IDeleteDataService members hand cleanup to TenantTypeService and leave
 * announcements untouched on user deletion or takeover.
 */
using System;
using Brivivel.Core.Components.Announcements.Repositories;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.Paging;
using Brivivel.Core.Data;
using Brivivel.Core.Components.Organizations;

namespace Brivivel.Core.Components.Announcements
{
    public class AnnouncementService: IDeleteDataService
    {
        public IAnnouncementRepository announcementRepository { get; set; }
        public OrganizationService organizationService { get; set; }
        public TenantTypeService tenantTypeService { get; set; }

        /// <summary>
        /// Stamps created and modified times with UTC now and expiry one month later, inserts to
        /// obtain the Id, then copies Id into DisplayOrder and saves again; the second write is
        /// needed because the Id does not exist before Insert, and it makes newer announcements
        /// sort first under DisplayOrder descending.
        /// </summary>
        public void Create(Announcement announcement)
        {
            announcement.DateCreated = System.DateTime.UtcNow;
            announcement.LastModified = System.DateTime.UtcNow;
            announcement.DateExpired = System.DateTime.UtcNow.AddMonths(1);

            announcementRepository.Insert(announcement);
            announcement.DisplayOrder = announcement.Id;
            announcementRepository.Update(announcement);
        }
        /// <summary>
        /// 注：Only delete it itself!
        /// </summary>
        /// <param name="announcement"></param>
        public void Delete(Announcement announcement)
        {
            announcementRepository.Delete(announcement);
        }
        /// <summary>
        /// Loads the entity first because the repository deletes by entity, not by key.
        /// </summary>
        public void Delete(long announcementId)
        {
            var announcement = Get(announcementId);

            announcementRepository.Delete(announcement);
        }

        public void Update(Announcement announcement)
        {
            announcement.LastModified = System.DateTime.UtcNow;
            announcementRepository.Update(announcement);
        }
        public void ChangeToExpired(long announcementId)
        {
            var announcement = Get(announcementId);
            // Moves expiry to now only when it is unset or still in the future; an already expired
            // announcement keeps its earlier DateExpired and is not rewritten.
            if (!announcement.DateExpired.HasValue || announcement.DateExpired > System.DateTime.UtcNow)
            {
                announcement.DateExpired = System.DateTime.UtcNow;
                Update(announcement);
            }
        }
        /// <summary>
        /// Swaps the two DisplayOrder values, e.g. an item with order 5 and a reference with order
        /// 9 end up as 9 and 5; both go through Update, so both get a new LastModified.
        /// </summary>
        public void ChangeDisplayOrder(long id, long referenceId)
        {
            var announcement = Get(id);
            var referenceAnnouncement = Get(referenceId);
            var displayOrder = announcement.DisplayOrder;
            announcement.DisplayOrder = referenceAnnouncement.DisplayOrder;
            referenceAnnouncement.DisplayOrder = displayOrder;
            Update(announcement);
            Update(referenceAnnouncement);
        }

        public Announcement Get(long announcementId)
        {
            return announcementRepository.Get(announcementId);
        }
        /// <summary>
        /// 综合站的所有内容
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public PagingDataSet<Announcement> GetSiteAnnouncements(int pageSize = 20, int pageIndex = 1)
        {
            var companyId = organizationService.GetCompany().Id;
            return announcementRepository.GetAnnouncements(Organizations.TenantTypeIdsExtensions.Organization(TenantTypeIds.Instance()), companyId, pageSize, pageIndex);
        }
        public PagingDataSet<Announcement> GetOwnerAnnouncements(string tenantTypeId, long ownerId, int pageSize = 20, int pageIndex = 1)
        {
            // Returns null, not an empty page, when the owner or tenant type is missing, so
            // callers must check for null.
            if (ownerId == 0 || string.IsNullOrEmpty(tenantTypeId))
                return null;
            return announcementRepository.GetAnnouncements(tenantTypeId, ownerId, pageSize, pageIndex);
        }
        /// <summary>
        /// 服务于后台管理
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public PagingDataSet<Announcement> GetAnnouncements(string keyword = null,
            DateTime? startDate_Expired = null, DateTime? endDate_Expired = null,
            DateTime? startDate_Update = null, DateTime? endDate_Update = null,
            Announcement_Status? status = null,  int pageSize = 20, int pageIndex = 1)
        {
            var companyId = organizationService.GetCompany().Id;

            // End dates are pushed one day forward so the whole end day is covered: a date-only
            // end of day D becomes midnight of D+1 before the repository's <= comparison.
            if (endDate_Expired.HasValue)
                endDate_Expired = endDate_Expired.Value.AddDays(1);
            if (endDate_Update.HasValue)
                endDate_Update = endDate_Update.Value.AddDays(1);
            return announcementRepository.GetAnnouncements(
                companyId,
                keyword, 
                startDate_Expired, endDate_Expired, startDate_Update, endDate_Update,
                status,
                pageSize, pageIndex);
        }

        #region
        public void DeleteUselessData()
        {
            // Hands the table name plus its owner and tenant type column names to
            // TenantTypeService, which does the cleanup.
            this.tenantTypeService.DeleteUselessData("Announcement", "OwnerId", "TenantTypeId");
        }

        public void DeleteUserData(long userId)
        {
            // announcement 不需要处理。
        }

        public void TakeoverUserData(long fromUserId, long toUserId)
        {
            // announcement 不需要处理。
        }
        #endregion
    }
}
