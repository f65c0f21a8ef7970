/*
 * Runs hand-written PetaPoco SQL against the PermissionInOwner table for deletions, filtered reads
 * and ownership transfer, on top of the generic Repository base. Each method builds a Sql object
 * and runs it on a fresh DAO from CreateDAO.
 */
using System.Collections.Generic;
using System.Linq;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Permissions.Repositories
{
    public class PermissionInOwnerRepository : Brivivel.Database.Repositories.Repository<Models.PermissionInOwner>, IPermissionInOwnerRepository
    {
        public void Delete(long ownerId)
        {
            var sql = new Brivivel.Database.PetaPoco.Sql();
            sql.Append("Delete PermissionInOwner where ownerId=@0", ownerId);
            CreateDAO().Execute(sql);
        }

        public void Delete(long referenceId, string referenceTenantTypeId)
        {
            var sql = new Brivivel.Database.PetaPoco.Sql();
            sql.Append("Delete PermissionInOwner where referenceId=@0 and referenceTenantTypeId=@1", referenceId, referenceTenantTypeId);
            CreateDAO().Execute(sql);
        }

        public IEnumerable<Models.PermissionInOwner> Gets(string permissionItemKey, long referenceId, string referenceTenantTypeId, params long[] ownerIds)
        {
            var sql = new Brivivel.Database.PetaPoco.Sql().Where("referenceId=@0", referenceId).Where("referenceTenantTypeId=@0", referenceTenantTypeId);
            if (!string.IsNullOrEmpty(permissionItemKey))
            {
                sql.Where("permissionItemKey=@0", permissionItemKey);
            }
            // With no owner ids, every owner's rows for the reference match. Otherwise PetaPoco
            // expands the array into an IN list, so {5, 9} matches owners 5 or 9.
            if (ownerIds != null && ownerIds.Count() > 0)
            {
                sql.Where("ownerId in (@ownerIds)", new { ownerIds =  ownerIds.ToArray()});
            }
            return CreateDAO().Fetch<Models.PermissionInOwner>(sql);
        }


        public void TakeoverUserData(long fromUserId, long toUserId)
        {
            var sql = new Brivivel.Database.PetaPoco.Sql();
            // Only rows whose owner tenant type is User are moved, so rows that other tenant types
            // own under the same id stay where they are.
            sql.Append("Update PermissionInOwner set ownerId=@0 where ownerId=@1 and ownerTenantTypeId=@2", toUserId, fromUserId, TenantTypeIds.Instance().User());
            CreateDAO().Execute(sql);
        }
    }
}
