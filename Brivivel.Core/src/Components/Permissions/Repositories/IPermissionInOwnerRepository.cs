/*
 * Declares owner permission storage: deletion by owner or by referenced object, lookup by
 * permission key and object for any number of owner ids through params, and handing records
 * between users.
 */
using Brivivel.Core.Components.Permissions.Models;
using Brivivel.Database.Repositories;
using System.Collections.Generic;

namespace Brivivel.Core.Components.Permissions.Repositories
{
    public interface IPermissionInOwnerRepository : IRepository<PermissionInOwner>
    {
        void Delete(long ownerId);

        void Delete(long referenceId, string referenceTenantTypeId);

        IEnumerable<PermissionInOwner> Gets(string permissionItemKey, long referenceId, string referenceTenantTypeId, params long[] ownerIds);

        void TakeoverUserData(long fromUserId, long toUserId);
    }
}
