/*
 * Keeps per-object counters in two tables: a running total per tenant type, count type and object,
 * and, when asked, one row per UTC day. Every method turns a null count type into the empty
 * string, so a counter written with null is read and pruned under the same key.
 */
using System;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Counting.Repositories
{
    /// <summary>
    /// 计数仓储：总数在 Counts 表，每日计数在 CountsPerDay 表。
    /// </summary>
    public class CountRepository : Repository<CountEntity>, ICountRepository
    {
        public int Get(string tenantTypeId, string countType, long objectId)
        {
            var sql = Sql.Builder.Select("StatisticsCount").From("Counts")
                .Where("TenantTypeId = @0 and CountType = @1 and ObjectId = @2", tenantTypeId, countType ?? string.Empty, objectId);
            // FirstOrDefault<int> yields 0 when no row exists, so an object that was never counted
            // reads as 0.
            return CreateDAO().FirstOrDefault<int>(sql);
        }

        /// <summary>
        /// Each table takes one statement, so that two requests that count the same object at once both count.
        /// </summary>
        public void ChangeCount(string tenantTypeId, string countType, long objectId, int changeCount, bool perDay)
        {
            countType = countType ?? string.Empty;
            PetaPocoDatabase dao = CreateDAO();
            // When a row with the same key already exists, the insert becomes an addition to
            // StatisticsCount, so a negative changeCount lowers the total; for example, a total of
            // 5 with changeCount -1 gives 4.
            dao.Execute("insert into Counts (TenantTypeId, CountType, ObjectId, StatisticsCount) values (@0, @1, @2, @3) on duplicate key update StatisticsCount = StatisticsCount + @3", tenantTypeId, countType, objectId, changeCount);
            if (perDay)
            {
                // The day key is the UTC date at call time, so calls just before and just after
                // UTC midnight land in different rows.
                dao.Execute("insert into CountsPerDay (TenantTypeId, CountType, ObjectId, ReferenceDate, StatisticsCount) values (@0, @1, @2, @3, @4) on duplicate key update StatisticsCount = StatisticsCount + @4", tenantTypeId, countType, objectId, DateTime.UtcNow.Date, changeCount);
            }
        }

        public int DeletePerDayCountsBefore(string tenantTypeId, string countType, DateTime date)
        {
            // The comparison is strict, so rows dated exactly on date are kept.
            return CreateDAO().Execute("delete from CountsPerDay where TenantTypeId = @0 and CountType = @1 and ReferenceDate < @2", tenantTypeId, countType ?? string.Empty, date);
        }
    }
}
