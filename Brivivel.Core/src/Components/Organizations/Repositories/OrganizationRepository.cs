/*
 * Reads organizations from the Organization table for paging, the whole tree, ancestors and
 * descendants, and reads an organization's member user ids from UserInTeam. Ancestors come from
 * parsing the ids in the organization's slash-separated Path. Descendants are found by a prefix
 * match on Path, and direct children by ParentId. Queries that select only ids pass them to
 * PopulateEntitiesByEntityIds to load the entities.
 */
using System.Collections.Generic;
using System.Linq;
using Brivivel.Database.Paging;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;
using Brivivel.Search;

namespace Brivivel.Core.Components.Organizations.Repositories
{
    /// <summary>
    /// 组织的数据访问：分页、整棵组织树、上级与下级组织。
    /// </summary>
    public class OrganizationRepository : Repository<Organization>, IOrganizationRepository
    {
        public PagingDataSet<Organization> Gets(int pageSize, int pageIndex)
        {
            // Ordering by Id gives every page a fixed row order, so consecutive pages neither
            // overlap nor skip rows.
            var sql = Sql.Builder.Select("*").From("Organization").OrderBy("Id");
            return GetPagingEntities(pageSize, pageIndex, sql);
        }

        /// <summary>
        /// 全部组织，按深度再按Id排列，上级总在下级之前。
        /// </summary>
        public IEnumerable<Organization> GetOrganizationTree()
        {
            return GetAll("Depth, Id");
        }

        /// <summary>
        /// 由 Path 取出的全部上级组织，公司在前；不含组织自身。
        /// </summary>
        public IEnumerable<Organization> GetParentOrganizations(Organization organization)
        {
            if (organization == null || string.IsNullOrEmpty(organization.Path))
            {
                return new List<Organization>();
            }
            var parentIds = new List<long>();
            // Empty pieces from the leading and trailing slashes fail TryParse and are skipped;
            // e.g. Path "/1/5/" yields ids 1 and 5.
            foreach (var part in organization.Path.Split('/'))
            {
                long id;
                if (long.TryParse(part, out id) && id > 0 && id != organization.Id)
                {
                    parentIds.Add(id);
                }
            }
            // Sorting by Depth puts the top-level ancestor first, whatever order the ids had in
            // Path.
            return PopulateEntitiesByEntityIds(parentIds).OrderBy(n => n.Depth).ToList();
        }

        /// <summary>
        /// 下级组织，不含组织自身；isDirectly 为 false 时含所有后代；includePrivate 为 false 时不含非公开组织。
        /// </summary>
        public IEnumerable<Organization> GetChildOrganizations(Organization organization, OrderBy? orderBy = null, bool isDirectly = true, bool includePrivate = false)
        {
            if (organization == null)
            {
                return new List<Organization>();
            }
            var sql = Sql.Builder.Select("Id").From("Organization");
            if (isDirectly)
            {
                sql.Where("ParentId = @0", organization.Id);
            }
            else
            {
                // A null Path counts as the root "/". The slash after the id keeps the prefix
                // exact: Path "/1/5/" with Id 12 gives "/1/5/12/%", which matches "/1/5/12/30/"
                // but not "/1/5/120/".
                sql.Where("Path like @0", (organization.Path ?? "/") + organization.Id + "/%");
            }
            if (!includePrivate)
            {
                // Each Where adds an AND condition, so this narrows whichever of the two filters
                // above was applied.
                sql.Where("IsPublic = @0", true);
            }
            switch (orderBy)
            {
                case OrderBy.ByName:
                    sql.OrderBy("Name");
                    break;
                case OrderBy.IdDesc:
                    sql.OrderBy("Id desc");
                    break;
                // A null orderBy also lands here.
                default:
                    sql.OrderBy("Depth, Id");
                    break;
            }
            // Convert.ToInt64 turns each first-column value into a long, whatever numeric type it
            // is read as.
            var ids = CreateDAO().FetchFirstColumn(sql).Select(n => System.Convert.ToInt64(n));
            return PopulateEntitiesByEntityIds(ids);
        }

        /// <summary>
        /// 组织直属成员的用户Id，含被封禁的用户；负责人、管理员在前，其余按加入时间先后。
        /// </summary>
        public IEnumerable<long> GetMemberUserIds(long organizationId)
        {
            var sql = Sql.Builder.Select("UserId").From("UserInTeam")
                .Where("OwnerId = @0 and TenantTypeId = @1", organizationId, "Organization")
                .OrderBy("IsLeader desc", "IsManager desc", "JoinDate asc");
            // ToList runs the query here, so the caller receives a finished list rather than a
            // deferred query.
            return CreateDAO().FetchFirstColumn(sql).Select(n => System.Convert.ToInt64(n)).ToList();
        }
    }
}
