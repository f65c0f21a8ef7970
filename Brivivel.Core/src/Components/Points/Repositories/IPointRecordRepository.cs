/*
 * Declares point record storage: cleanup taking a beforeDays count and a flag for system records,
 * and a paged query with nullable filters.
 */
using Brivivel.Core.Components.Points.Models;
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;
using System;

namespace Brivivel.Core.Components.Points.Repositories
{
    public interface IPointRecordRepository : IRepository<PointRecord>
    {
        void CleanPointRecords(int beforeDays, bool cleanSystemPointRecords);

        /// <summary>
        /// Parameter order is pageIndex then pageSize, the reverse of most paged methods here.
        /// </summary>
        PagingDataSet<PointRecord> GetPointRecords(long? userId, bool? isIncome, string pointItemName, DateTime? startDate, DateTime? endDate, int pageIndex, int pageSize);
    }
}
