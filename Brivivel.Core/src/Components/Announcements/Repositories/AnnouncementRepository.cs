/*
 * Data access for announcements with two list queries: a cached, owner-scoped list of unexpired
 * items for display, and an uncached filter query for admin screens limited to the company's
 * Organization tenant type. Both sort by DisplayOrder descending and return one page through the
 * base Repository paging helpers.
 */
using Brivivel.Caching;
using Brivivel.Core.Components.Organizations;
using Brivivel.Database.Paging;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;
using Brivivel.Utilities;
using System;
using System.Linq;
using System.Text;

namespace Brivivel.Core.Components.Announcements.Repositories
{
    public class AnnouncementRepository : Repository<Announcement> , IAnnouncementRepository
    {
        /// <summary>
        ///内容本身的缓存使用Get/Set<T>()
        ///内容列表使用Huoban.Core.Components.Announcements::GetAnnouncements
        /// </summary>
        /// <param name="ownerId"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public PagingDataSet<Announcement> GetAnnouncements(string tenantTypeId, long ownerId, int pageSize, int pageIndex)
        {
            // The key starts with the OwnerId area version prefix, matching the area named in
            // Announcement's CacheSetting, then adds tenant type and owner, e.g. tenant T and
            // owner 7 give the prefix plus "GetAnnouncements::TenantTypeId-T;OwnerId-7;".
            StringBuilder cacheKeyBuilder = new StringBuilder(RealTimeCacheHelper.GetListCacheKeyPrefix(CacheVersionType.Area, "OwnerId", ownerId));
            cacheKeyBuilder.AppendFormat("GetAnnouncements::");
            if (!string.IsNullOrEmpty(tenantTypeId))
                cacheKeyBuilder.AppendFormat("TenantTypeId-{0};", tenantTypeId);
            var cacheKey = cacheKeyBuilder.AppendFormat("OwnerId-{0};", ownerId).ToString();
            
            // Keeps rows whose expiry is now or later, or that have no expiry; the cutoff is
            // UtcNow at the moment the query is built.
            var sql = Sql.Builder.Where("OwnerId=@0", ownerId).Where("DateExpired >= @0 or DateExpired is null", DateTime.UtcNow);
            if (!string.IsNullOrEmpty(tenantTypeId))
                sql.Where("TenantTypeId=@0", tenantTypeId);
                
            sql.OrderBy("DisplayOrder Desc");//发布时间排序已经改用主键ID排序

            return GetPagingEntities(pageSize, pageIndex, Caching.CachingExpirationType.ObjectCollection, () => cacheKey, () => sql);
        }
        #region 门户网站运营管理
        /// <summary>
        /// 用于运营管理的内容列表
        /// 1.不适用缓存
        /// 2.只对应于“公司”里面的内容列表
        /// </summary>
        /// <param name="ownerId"></param>
        /// <param name="keyword"></param>
        /// <param name="startDate_Expired"></param>
        /// <param name="endDate_Expired"></param>
        /// <param name="startDate_Update"></param>
        /// <param name="endDate_Update"></param>
        /// <param name="status"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public PagingDataSet<Announcement> GetAnnouncements(long ownerId,
            string keyword = null,
            DateTime? startDate_Expired = null, DateTime? endDate_Expired = null,
            DateTime? startDate_Update = null, DateTime? endDate_Update = null,
            Announcement_Status? status = null,
            int pageSize = 20, int pageIndex = 1)
        {
            // Each filter is added only when given, and the chained Where calls are joined with
            // AND.
            var sql = Sql.Builder;
            if (!string.IsNullOrEmpty(keyword))
                sql.Where("Subject like @0", "%" + StringUtility.StripSQLInjection(keyword) + "%");
            if (startDate_Expired.HasValue)
                sql.Where("DateExpired >= @0", startDate_Expired.Value.ToUniversalTime());
            if (endDate_Expired.HasValue)
                sql.Where("DateExpired <= @0", endDate_Expired.Value.ToUniversalTime());

            if (startDate_Update.HasValue)
                sql.Where("LastModified >= @0", startDate_Update.Value.ToUniversalTime());
            if (endDate_Update.HasValue)
                sql.Where("LastModified <= @0", endDate_Update.Value.ToUniversalTime());
            if (status.HasValue)
            {
                // NotExpired needs a future DateExpired, so rows with no expiry drop out; Expired
                // takes past-or-now expiry and also rows with no expiry.
                if (status == Announcement_Status.NotExpired)
                    sql.Where("DateExpired > @0", DateTime.UtcNow);
                if (status == Announcement_Status.Expired)
                    sql.Where("DateExpired <= @0 or DateExpired is null", DateTime.UtcNow);
            }
            // Where returns the same builder, so the owner and tenant type filters land on sql and
            // apply to every admin query.
            var whereSql = sql.Where("OwnerId = @0", ownerId);
            whereSql.Where("TenantTypeId = @0", Organizations.TenantTypeIdsExtensions.Organization(TenantTypes.TenantTypeIds.Instance()));
            sql.OrderBy("DisplayOrder desc");
            return base.GetPagingEntities(pageSize, pageIndex, sql);
        }
        #endregion
    }
}
