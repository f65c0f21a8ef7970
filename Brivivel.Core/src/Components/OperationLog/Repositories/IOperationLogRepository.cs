/*
 * Declares operation log storage: cleanup over an optional date range with an int result, and
 * paged reads by OperationLogQuery.
 */
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;
using System;

namespace Brivivel.Core.Components.OperationLog.Repositories
{
    public interface IOperationLogRepository : IRepository<OperationLogEntry>
    {
        /// <summary>
        /// 清理操作日志
        /// </summary>
        /// <param name="startDate">清理的起始时间</param>
        /// <param name="endDate">清理的截止时间</param>
        int Clean(DateTime? startDate, DateTime? endDate);

        /// <summary>
        /// All filtering comes from the OperationLogQuery object.
        /// </summary>
        PagingDataSet<OperationLogEntry> GetLogs(OperationLogQuery query, int pageSize, int pageIndex);
    }
}
