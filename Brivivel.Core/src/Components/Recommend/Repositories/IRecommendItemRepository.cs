/*
 * Declares recommendation storage: items keyed by item id with a tenant type or recommend type id,
 * deleted singly or when expired, and read as top lists, paged lists or admin views.
 */
using System;
using System.Collections.Generic;
using Brivivel.Database.Repositories;
using Brivivel.Database.Paging;

namespace Brivivel.Core.Components.Recommend.Repositories
{
    public interface IRecommendItemRepository : IRepository<RecommendItem>
    {
        bool Delete(long itemId, string tenantTypeId);

        void DeleteExpiredRecommendItems();

        IEnumerable<RecommendItem> GetTops(int topNumber, string recommendTypeId);

        RecommendItem Get(long itemId, string recommendTypeId);

        /// <summary>
        /// Takes no pageSize, unlike GetsForAdmin.
        /// </summary>
        PagingDataSet<RecommendItem> Gets(string recommendTypeId, int pageIndex);

        IEnumerable<RecommendItem> Gets(long itemId, string tenantTypeId);

        /// <summary>
        /// 获取推荐项目信息
        /// </summary>
        PagingDataSet<RecommendItem> GetsForAdmin(string tenantTypeId, string recommendTypeId, DateTime? startDate_Expired = null, DateTime? endDate_Expired = null, int pageSize = 20, int pageIndex = 1);
    }
}
