/*
 * Deletes operation log rows in a date range and reads them as filtered pages, newest first. Each
 * supplied bound or filter adds one condition joined with AND.
 */
using System;
using Brivivel.Database.Paging;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.OperationLog.Repositories
{
    /// <summary>
    /// 操作日志仓储。
    /// </summary>
    public class OperationLogRepository : Repository<OperationLogEntry>, IOperationLogRepository
    {
        /// <summary>
        /// With both dates null, every log row is deleted. The return value is the affected row
        /// count, and both bounds are inclusive.
        /// </summary>
        public int Clean(DateTime? startDate, DateTime? endDate)
        {
            var sql = Sql.Builder.Append("delete from OperationLog");
            if (startDate.HasValue)
            {
                // ToUniversalTime treats Local and Unspecified values as local time and leaves Utc
                // values unchanged, matching the UTC DateCreated column.
                sql.Where("DateCreated >= @0", startDate.Value.ToUniversalTime());
            }
            if (endDate.HasValue)
            {
                sql.Where("DateCreated <= @0", endDate.Value.ToUniversalTime());
            }
            return CreateDAO().Execute(sql);
        }

        public PagingDataSet<OperationLogEntry> GetLogs(OperationLogQuery query, int pageSize, int pageIndex)
        {
            var sql = Sql.Builder.Select("*").From("OperationLog");
            // A null query applies no filter and pages all rows.
            if (query != null)
            {
                if (query.ApplicationId.HasValue)
                {
                    sql.Where("ApplicationId = @0", query.ApplicationId.Value);
                }
                if (!string.IsNullOrEmpty(query.Source))
                {
                    sql.Where("Source = @0", query.Source);
                }
                if (!string.IsNullOrEmpty(query.OperationType))
                {
                    sql.Where("OperationType = @0", query.OperationType);
                }
                if (query.OperatorUserId.HasValue)
                {
                    sql.Where("OperatorUserId = @0", query.OperatorUserId.Value);
                }
                if (!string.IsNullOrEmpty(query.Keyword))
                {
                    // The keyword is wrapped in % so it matches anywhere in either name. The same
                    // @0 parameter serves both LIKE tests, and any % or _ in the keyword act as
                    // LIKE wildcards.
                    sql.Where("(Operator like @0 or OperationObjectName like @0)", "%" + query.Keyword + "%");
                }
                if (query.StartDateTime.HasValue)
                {
                    sql.Where("DateCreated >= @0", query.StartDateTime.Value.ToUniversalTime());
                }
                if (query.EndDateTime.HasValue)
                {
                    sql.Where("DateCreated <= @0", query.EndDateTime.Value.ToUniversalTime());
                }
            }
            sql.OrderBy("Id desc");
            return GetPagingEntities(pageSize, pageIndex, sql);
        }
    }
}
