/*
 * Queries the `Group` table for admin lists, per-owner lists and group ids a user could still
 * join. Membership comes from Core's UserInTeam rows whose TenantTypeId is the group tenant type.
 * Paging is done by the base repository's GetPagingEntities.
 */
using Brivivel.Core.TenantTypes;
using Brivivel.Database.Paging;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;
using Brivivel.Group.Extensions;
using Brivivel.Group.Models;
using Brivivel.Utilities;
using System.Collections.Generic;

namespace Brivivel.Group.Repositories
{
    /// <summary>
    /// Groups in table `Group`; memberships are Core's UserInTeam rows with TenantTypeId "Group".
    /// </summary>
    public class GroupRepository : Repository<GroupEntity>, IGroupRepository
    {
        /// <summary>
        /// All groups, newest first.
        /// </summary>
        public PagingDataSet<GroupEntity> Gets(int pageSize, int pageIndex)
        {
            var sql = Sql.Builder.Select("*").From("`Group`").OrderBy("DateCreated desc");
            return GetPagingEntities(pageSize, pageIndex, sql);
        }

        public PagingDataSet<GroupEntity> Gets(long userInCharge, int pageSize, int pageIndex)
        {
            var sql = Sql.Builder.Select("*").From("`Group`").Where("UserInCharge = @0", userInCharge).OrderBy("DateCreated desc");
            return GetPagingEntities(pageSize, pageIndex, sql);
        }

        /// <summary>
        /// Ids of public groups the user has no UserInTeam row for, newest first and not paged.
        /// </summary>
        public IEnumerable<long> GetsGroupIds(long userId)
        {
            var sql = Sql.Builder.Select("Id").From("`Group`").Where("IsPublic = 1")
                .Where("Id not in (select OwnerId from UserInTeam where UserId = @0 and TenantTypeId = @1)", userId, TenantTypeIds.Instance().Group())
                .OrderBy("DateCreated desc");
            return CreateDAO().Fetch<long>(sql);
        }

        /// <summary>
        /// An empty keyword lists all groups; otherwise the name must contain the keyword with
        /// quotes, ';' and comment marks removed.
        /// </summary>
        public PagingDataSet<GroupEntity> GetsForAdmin(string keyword, long? organizationId, int pageSize, int pageIndex)
        {
            var sql = Sql.Builder.Select("*").From("`Group`");
            if (!string.IsNullOrEmpty(keyword))
            {
                sql.Where("Name like @0", "%" + StringUtility.StripSQLInjection(keyword) + "%");
            }
            sql.OrderBy("DateCreated desc");
            return GetPagingEntities(pageSize, pageIndex, sql);
        }
    }
}
