/*
 * Queries and deletes point records with PetaPoco SQL builders. Cleanup deletes rows by age.
 * Paging filters on any combination of optional criteria. GetTodayIncome sums one point column
 * over today's income rows for PointService's daily quota. Times are compared in UTC, which
 * matches how records are stamped.
 */
using System;
using Brivivel.Core.Components.Points.Models;
using Brivivel.Database.Paging;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Points.Repositories
{
    /// <summary>
    /// 积分记录仓储。
    /// </summary>
    public class PointRecordRepository : Repository<PointRecord>, IPointRecordRepository
    {
        /// <summary>
        /// 删除 beforeDays 天以前的积分记录；cleanSystemPointRecords 为 false 时保留系统（UserId 为 0）的记录。
        /// </summary>
        public void CleanPointRecords(int beforeDays, bool cleanSystemPointRecords)
        {
            // The cutoff is now minus beforeDays, measured from this moment rather than from
            // midnight; e.g. 30 removes rows older than 30 days.
            var sql = Sql.Builder.Append("delete from PointRecord").Where("DateCreated < @0", DateTime.UtcNow.AddDays(-beforeDays));
            if (!cleanSystemPointRecords)
            {
                // Adds an AND condition, so rows with UserId 0 are kept.
                sql.Where("UserId > 0");
            }
            CreateDAO().Execute(sql);
        }

        public PagingDataSet<PointRecord> GetPointRecords(long? userId, bool? isIncome, string pointItemName, DateTime? startDate, DateTime? endDate, int pageIndex, int pageSize)
        {
            var sql = Sql.Builder.Select("*").From("PointRecord");
            if (userId.HasValue)
            {
                sql.Where("UserId = @0", userId.Value);
            }
            if (isIncome.HasValue)
            {
                sql.Where("IsIncome = @0", isIncome.Value);
            }
            if (!string.IsNullOrEmpty(pointItemName))
            {
                // The name is wrapped in % on both sides, so any record whose name contains the
                // text matches.
                sql.Where("PointItemName like @0", "%" + pointItemName + "%");
            }
            if (startDate.HasValue)
            {
                // startDate is inclusive and endDate is exclusive, both converted to UTC. To cover
                // one whole day D, pass D and D plus one day.
                sql.Where("DateCreated >= @0", startDate.Value.ToUniversalTime());
            }
            if (endDate.HasValue)
            {
                sql.Where("DateCreated < @0", endDate.Value.ToUniversalTime());
            }
            // Newest first, by Id.
            sql.OrderBy("Id desc");
            return GetPagingEntities(pageSize, pageIndex, sql);
        }

        /// <summary>
        /// 用户今天（UTC）收入的某类积分（categoryKey 为 PointCategoryKeys 之一，即同名的列）。
        /// </summary>
        public int GetTodayIncome(long userId, string categoryKey)
        {
            // Only the three PointCategoryKeys values get past this check. Any other key returns 0
            // before it reaches the SQL text, where the key serves as a column name.
            if (categoryKey != PointCategoryKeys.Instance().ExperiencePoints() && categoryKey != PointCategoryKeys.Instance().ReputationPoints() && categoryKey != PointCategoryKeys.Instance().TradePoints())
            {
                return 0;
            }
            // coalesce makes a day with no income rows return 0 instead of null.
            // DateTime.UtcNow.Date is midnight UTC of the current day.
            var sql = Sql.Builder.Select("coalesce(sum(" + categoryKey + "), 0)").From("PointRecord")
                .Where("UserId = @0 and IsIncome = @1 and DateCreated >= @2", userId, true, DateTime.UtcNow.Date);
            return CreateDAO().ExecuteScalar<int>(sql);
        }
    }
}
