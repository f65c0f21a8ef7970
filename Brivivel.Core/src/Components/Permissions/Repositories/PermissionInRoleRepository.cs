/*
 * Reads and deletes PermissionInRole rows with PetaPoco SQL, by role name, by reference or by
 * both, on top of the generic Repository base. Every reference filter pairs the id with its tenant
 * type id, so the same numeric id under another tenant type is never touched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brivivel.Database;

namespace Brivivel.Core.Components.Permissions.Repositories
{
    public class PermissionInRoleRepository : Brivivel.Database.Repositories.Repository<Models.PermissionInRole>, IPermissionInRoleRepository
    {
        public void Delete(string roleName)
        {
            var sql = new Brivivel.Database.PetaPoco.Sql();
            // Removes the role's grants across every reference.
            sql.Append("Delete PermissionInRole where roleName=@0", roleName);
            CreateDAO().Execute(sql);
        }

        public void Delete(long referenceId, string referenceTenantTypeId)
        {
            var sql = new Brivivel.Database.PetaPoco.Sql();
            sql.Append("Delete PermissionInRole where referenceId=@0 and referenceTenantTypeId=@1", referenceId, referenceTenantTypeId);
            CreateDAO().Execute(sql);
        }

        public void Delete(string roleName, long referenceId, string referenceTenantTypeId)
        {
            var sql = new Brivivel.Database.PetaPoco.Sql();
            sql.Append("Delete PermissionInRole where roleName=@0 and referenceId=@1 and referenceTenantTypeId=@2", roleName, referenceId, referenceTenantTypeId);
            CreateDAO().Execute(sql);
        }

        public IEnumerable<Models.PermissionInRole> Gets(string permissionItemKey, long referenceId, string referenceTenantTypeId)
        {
            var sql = new Brivivel.Database.PetaPoco.Sql().Where("referenceId=@0", referenceId).Where("referenceTenantTypeId=@0", referenceTenantTypeId);
            // A null or empty item key drops this filter, so every role grant on the reference is
            // returned.
            if (!string.IsNullOrEmpty(permissionItemKey))
            {
                sql.Where("permissionItemKey=@0", permissionItemKey);
            }
            return CreateDAO().Fetch<Models.PermissionInRole>(sql);
        }


        /// <summary>
        /// Looks up the single grant identified by all four values and returns the first match or
        /// null. The three string arguments must be non-empty, or ArgumentNullException is thrown
        /// before any query runs. PermissionService.AddPermissionInRole relies on this lookup to
        /// skip duplicates.
        /// </summary>
        public Models.PermissionInRole Get(string permissionItemKey, long referenceId, string referenceTenantTypeId, string roleName)
        {
            if (string.IsNullOrEmpty(referenceTenantTypeId))
            {
                throw new ArgumentNullException("referenceTenantTypeId");
            }
            if (string.IsNullOrEmpty(roleName))
            {
                throw new ArgumentNullException("roleName");
            }
            if (string.IsNullOrEmpty(permissionItemKey))
            {
                throw new ArgumentNullException("permissionItemKey");
            }
            var sql = new Brivivel.Database.PetaPoco.Sql().Where("referenceId=@0", referenceId).Where("referenceTenantTypeId=@0",referenceTenantTypeId).Where("roleName=@0",roleName).Where("permissionItemKey=@0", permissionItemKey);
            return CreateDAO().FirstOrDefault<Models.PermissionInRole>(sql);
        }
    }
}
