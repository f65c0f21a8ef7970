/*
 * Declares organization queries: a flat paged list, the whole tree, the parents of a given
 * organization, and its children.
 */
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;
using Brivivel.Search;
using System.Collections.Generic;

namespace Brivivel.Core.Components.Organizations.Repositories
{
    public interface IOrganizationRepository : IRepository<Organization>
    {
        PagingDataSet<Organization> Gets(int pageSize, int pageIndex);

        IEnumerable<Organization> GetOrganizationTree();

        IEnumerable<Organization> GetParentOrganizations(Organization organization);

        /// <summary>
        /// Defaults: no ordering, isDirectly true and includePrivate false.
        /// </summary>
        IEnumerable<Organization> GetChildOrganizations(Organization organization, OrderBy? orderBy = null, bool isDirectly = true, bool includePrivate = false);
    }
}
