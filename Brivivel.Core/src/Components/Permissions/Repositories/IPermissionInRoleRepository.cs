/*
 * Declares role permission storage keyed by role name, permission item key and referenced object;
 * the three Delete overloads remove by role, by object, or by both.
 */
using Brivivel.Core.Components.Permissions.Models;
using Brivivel.Database.Repositories;
using System.Collections.Generic;

namespace Brivivel.Core.Components.Permissions.Repositories
{
    public interface IPermissionInRoleRepository : IRepository<PermissionInRole>
    {
        void Delete(string roleName);

        void Delete(long referenceId, string referenceTenantTypeId);

        void Delete(string roleName, long referenceId, string referenceTenantTypeId);

        IEnumerable<PermissionInRole> Gets(string permissionItemKey, long referenceId, string referenceTenantTypeId);

        /// <summary>
        /// Narrows Gets to a single roleName.
        /// </summary>
        PermissionInRole Get(string permissionItemKey, long referenceId, string referenceTenantTypeId, string roleName);
    }
}
