/*
 * Declares the group repository: the generic entity operations come from IRepository, and these
 * additions return paged group lists, filtered by the user in charge or, for administrators, by
 * keyword and organization.
 */
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;
using Brivivel.Group.Models;
using System.Collections.Generic;

namespace Brivivel.Group.Repositories
{
    public interface IGroupRepository : IRepository<GroupEntity>
    {
        PagingDataSet<GroupEntity> Gets(int pageSize, int pageIndex);
        PagingDataSet<GroupEntity> Gets(long userInCharge, int pageSize, int pageIndex);
        /// <summary>
        /// 获取用户未加入的公开群组Id（找群组列出这些）
        /// </summary>
        IEnumerable<long> GetsGroupIds(long userId);

        PagingDataSet<GroupEntity> GetsForAdmin(string keyword, long? organizationId, int pageSize, int pageIndex);
    }
}
