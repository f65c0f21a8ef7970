/*
 * Manages roles, user-to-role memberships, permission items and the two kinds of grants on a
 * referenced entity, and answers whether a user holds a given permission on it. Each operation
 * delegates to a repository property that must be set before use, and the service adds its own
 * rules on top, such as refusing to change built-in roles and skipping duplicate rows. Grants are
 * keyed by a reference id paired with a tenant type id. The Update methods replace all grants for
 * a reference and then raise an event on the shared EventBus. CheckUserPermission ties the parts
 * together: it consults role grants, the user's roles, team ownership through userService and
 * owner grants, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brivivel.Core.Components.Permissions.Models;
using Brivivel.Core.Components.Permissions.Repositories;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Data;
using Brivivel.Core.TenantTypes;
using Brivivel.Events;

namespace Brivivel.Core.Components.Permissions
{
    public class PermissionService : IDeleteDataService
    {
        #region 角色

        public IRoleRepository roleRepository { get; set; }

        public IUserInRoleRepository userInRoleRepository { get; set; }

        public void CreateRole(Role role)
        {
            // Caller values are overwritten, so every role created here gets application 0 and
            // accepts user members. A name that already exists makes the call a silent no-op, and
            // the stored row is kept.
            role.ApplicationId = 0;
            role.ConnectToUser = true;
            if (!roleRepository.Exists(role.RoleName))
            {
                roleRepository.Insert(role);
            }
        }

        public bool UpdateRole(Role role)
        {
            // Returns false for a built-in role, and below for a name with no stored row; only in
            // the remaining case is the row updated.
            var oldRole = GetRole(role.RoleName);
            if (oldRole != null && oldRole.IsBuiltIn)
            {
                return false;
            }
            if (roleRepository.Exists(role.RoleName))
            {
                roleRepository.Update(role);
                return true;
            }
            return false;
        }

        public bool DeleteRole(string roleName)
        {
            var role = GetRole(roleName);
            // A missing or built-in role returns false without deleting anything.
            if (role == null || role.IsBuiltIn)
            {
                return false;
            }
            // Once the role row is gone, its memberships and its grants are removed too, so no
            // UserInRole or PermissionInRole row is left naming it.
            roleRepository.DeleteByEntityId(roleName);
            RemoveUserInRole(roleName);
            RemovePermissionInRole(roleName);
            return true;
        }

        public Role GetRole(string roleName)
        {
            return roleRepository.Get(roleName);
        }

        public IEnumerable<Role> GetRoles()
        {
            // Sorted with built-in roles first, then alphabetically by name.
            return roleRepository.GetAll("IsBuiltIn desc,RoleName");
        }

        public IEnumerable<Role> GetRoles(bool?connectToUser, int?applicationId)
        {
            // A null argument drops that filter. For example, GetRoles(true, null) returns every
            // role that accepts users in any application, and GetRoles(null, null) returns all
            // roles.
            return GetRoles().Where(n => (applicationId.HasValue ? n.ApplicationId == applicationId.Value : true) && (connectToUser.HasValue ? n.ConnectToUser == connectToUser.Value : true));
        }

        public void AddUserInRole(long userId, string roleName)
        {
            var role = GetRole(roleName);
            // Users can join only an existing role with ConnectToUser set; any other name is
            // ignored without error. An existing membership is not inserted a second time.
            if (role == null || !role.ConnectToUser)
            {
                return;  
            }
            var userInRole = GetUserInRole(userId, roleName);
            if (userInRole == null)
            {
                userInRole = new UserInRole { RoleName = roleName, UserId = userId };
                userInRoleRepository.Insert(userInRole);
            }
        }

        public void RemoveUserInRole(long userId, string roleName)
        {
            var userInRole = GetUserInRole(userId, roleName);
            if (userInRole != null)
            {
                userInRoleRepository.Delete(userInRole);
            }
        }

        public void RemoveUserInRole(long userId)
        {
            // Loads the user's memberships first, then deletes them one row at a time.
            var userInRoles = GetUserInRoles(userId);
            foreach (var userInRole in userInRoles)
            {
                userInRoleRepository.Delete(userInRole);
            }
        }
        
        public void RemoveUserInRole(string roleName)
        {
            userInRoleRepository.Delete(roleName);
        }

        public UserInRole GetUserInRole(long userId, string roleName)
        {
            return userInRoleRepository.Get(userId, roleName);
        }

        public  IEnumerable<UserInRole> GetUserInRoles(long userId)
        {
            return userInRoleRepository.Gets(userId);
        }

        public IEnumerable<UserInRole> GetUserInRoles(string roleName)
        {
            return userInRoleRepository.Gets(roleName);
        }

        #endregion

        #region 权限项目

        public IPermissionItemRepository permissionItemRepository { get; set; }

        public IEnumerable<PermissionItem> GetPermissionItems(int? applicationId = null)
        {
            // Items come back in DisplayOrder. An applicationId of null, 0 or below returns items
            // of every application, while 3 keeps only items with ApplicationId 3.
            var items=permissionItemRepository.GetAll("DisplayOrder");
            if (applicationId.HasValue && applicationId.Value>0)
            {
                items=items.Where(n=>n.ApplicationId==applicationId.Value);
            }
            return items;
        }

        public PermissionItem GetPermissionItem(string permissionItemKey)
        {
            return permissionItemRepository.Get(permissionItemKey);
        }

        #endregion

        #region 角色权限

        public IPermissionInRoleRepository permissionInRoleRepository { get; set; }

        public void AddPermissionInRole(PermissionInRole permissionInRole)
        {
            // Inserts only when no row has the same item key, reference id, tenant type and role,
            // so at most one such row exists. The repository lookup throws ArgumentNullException
            // when the item key, role name or tenant type id is null or empty.
            if (permissionInRoleRepository.Get(permissionInRole.PermissionItemKey, permissionInRole.ReferenceId, permissionInRole.ReferenceTenantTypeId, permissionInRole.RoleName) == null)
            {
                permissionInRoleRepository.Insert(permissionInRole);
            }
        }

        public void UpdatePermissionInRole(long referenceId, string referenceTenantTypeId, IEnumerable<PermissionInRole> permissionInRoles)
        {
            // Replaces rather than merges: all role grants on the reference are deleted first, so
            // a null or empty list leaves none. Each item is stamped with this reference before
            // insertion, overriding whatever reference it carried.
            RemovePermissionInRole(referenceId, referenceTenantTypeId);
            if (permissionInRoles != null)
            {
                foreach (var item in permissionInRoles)
                {
                    item.ReferenceId = referenceId;
                    item.ReferenceTenantTypeId = referenceTenantTypeId;
                    AddPermissionInRole(item);
                }
            }
            // Raised after the change, even when the list was null, with the reference identifying
            // what changed.
            Brivivel.Events.EventBus<string, Brivivel.Core.Components.Permissions.UpdatePermissionEventArgs>.Instance().OnAfter("UpdatePermissionInRole", new UpdatePermissionEventArgs(referenceId, referenceTenantTypeId));
        }

        public void RemovePermissionInRole(string roleName)
        {
            permissionInRoleRepository.Delete(roleName);
        }

        public void RemovePermissionInRole(long referenceId, string referenceTenantTypeId)
        {
            permissionInRoleRepository.Delete(referenceId, referenceTenantTypeId);
        }

        public void RemovePermissionInRole(string roleName, long referenceId, string referenceTenantTypeId)
        {
            permissionInRoleRepository.Delete(roleName, referenceId, referenceTenantTypeId);
        }

        public IEnumerable<PermissionInRole> GetPermissionInRoles(string permissionItemKey, long referenceId, string referenceTenantTypeId)
        {
            return permissionInRoleRepository.Gets(permissionItemKey, referenceId, referenceTenantTypeId);
        }

        public IEnumerable<PermissionInRole> GetPermissionInRoles(long referenceId, string referencetenantTypeId)
        {
            // A null item key makes the repository return every role grant on the reference.
            return GetPermissionInRoles(null, referenceId, referencetenantTypeId);
        }

        #endregion

        #region 所有者权限

        public IPermissionInOwnerRepository permissionInOwnerRepository { get; set; }

        public void AddPermissionInOwner(PermissionInOwner permissionInOwner)
        {
            // Unlike role grants, owner grants are inserted with no duplicate check.
            permissionInOwnerRepository.Insert(permissionInOwner);
        }

        public void UpdatePermissionInOwner(long referenceId, string referenceTenantTypeId, IEnumerable<PermissionInOwner> permissionInOwners)
        {
            // Follows the same delete, re-add, then raise pattern as UpdatePermissionInRole,
            // applied to owner grants.
            RemovePermissionInOwner(referenceId, referenceTenantTypeId);
            if (permissionInOwners != null)
            {
                foreach (var item in permissionInOwners)
                {
                    item.ReferenceId = referenceId;
                    item.ReferenceTenantTypeId = referenceTenantTypeId;
                    AddPermissionInOwner(item);
                }
            }
            Brivivel.Events.EventBus<string, Brivivel.Core.Components.Permissions.UpdatePermissionEventArgs>.Instance().OnAfter("UpdatePermissionInOwner", new UpdatePermissionEventArgs(referenceId, referenceTenantTypeId));
        }

        public void RemovePermissionInOwner(long ownerId)
        {
            permissionInOwnerRepository.Delete(ownerId);
        }

        public void RemovePermissionInOwner(long referenceId, string referenceTenantTypeId)
        {
            permissionInOwnerRepository.Delete(referenceId, referenceTenantTypeId);
        }

        public IEnumerable<PermissionInOwner> GetPermissionInOwners(string permissionItemKey, long referenceId, string referenceTenantTypeId, params long[] ownerIds)
        {
            return permissionInOwnerRepository.Gets(permissionItemKey, referenceId, referenceTenantTypeId, ownerIds);
        }

        public IEnumerable<PermissionInOwner> GetPermissionInOwners(long referenceId, string referencetenantTypeId)
        {
            return GetPermissionInOwners(null, referenceId, referencetenantTypeId);
        }

        #endregion

        #region 检查用户对某个引用实体是否有所需的权限

        public bool IsAdministrator(long userId)
        {
            var userInRoles = GetUserInRoles(userId);
            var  userRoles = userInRoles.Select(n => n.RoleName);
            // Membership is decided by comparing the stored role names with the fixed name from
            // RoleNames.
            if (userRoles.Contains(RoleNames.Instance().Administrator()))
            {
                return true;
            }
            return false;
        }

        public bool IsDemoUser(long userId)
        {
            var userInRoles = GetUserInRoles(userId);
            var userRoles = userInRoles.Select(n => n.RoleName);
            if (userRoles.Contains(RoleNames.Instance().DemoUser()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks grants from the widest to the narrowest and returns at the first match. If the
        /// item is granted to RegistedUser on the reference, any userId passes without its roles
        /// being loaded. If it is granted only to TeamMember, the checkTeamMember callback decides
        /// before any roles are looked up.
        /// </summary>
        public bool CheckUserPermission(long userId, string permissionItemKey, long referenceId, string referenceTenantTypeId, Func<bool> checkTeamMember)
        {
            var permissionInRoles = GetPermissionInRoles(permissionItemKey, referenceId, referenceTenantTypeId);
            // Role grants are keyed by role name for the lookups below, and ToDictionary needs
            // each name to occur only once in the result.
            var permissionRoles = permissionInRoles.ToDictionary(n => n.RoleName, n => n);
            if (permissionRoles.ContainsKey(RoleNames.Instance().RegistedUser()))
            {
                return true;
            }
            if (permissionRoles.ContainsKey(RoleNames.Instance().TeamMember()))
            {
                if (checkTeamMember())
                {
                    return true;
                }
            }
            var userInRoles = GetUserInRoles(userId);
            foreach (var item in userInRoles)
            {
                // An Administrator member passes whether or not the reference grants anything to
                // that role.
                if (item.RoleName == RoleNames.Instance().Administrator())
                {
                    return true;
                }
                if (permissionRoles.ContainsKey(item.RoleName))
                {
                    return true;
                }
            }
            // An owner grant may name the user or any owner from the user's team memberships, so
            // the user id is added to the team owner ids. The list is therefore never empty, and
            // the repository always filters by owner.
            var userInTeams = userService.GetUserInTeams(userId);
            List<long> ownerIds = userInTeams.Select(n=>n.OwnerId).ToList();
            ownerIds.Add(userId);
            var permissionInOwners = GetPermissionInOwners(permissionItemKey, referenceId, referenceTenantTypeId, ownerIds.ToArray());
            // A single owner row for the item on the reference is enough to grant access.
            if (permissionInOwners != null && permissionInOwners.Count() > 0)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region  删除无用的数据

        public TenantTypeService tenantTypeService { get; set; }

        public void DeleteUselessData()
        {
            // Each call names a table plus the id and tenant type columns that point at another
            // entity: role grants by their reference, owner grants by their reference, and owner
            // grants by their owner.
            tenantTypeService.DeleteUselessData("PermissionInRole", "ReferenceId", "ReferenceTenantTypeId");
            tenantTypeService.DeleteUselessData("PermissionInOwner", "ReferenceId", "ReferenceTenantTypeId");
            tenantTypeService.DeleteUselessData("PermissionInOwner", "OwnerId", "OwnerTenantTypeId");
        }

        public void DeleteUserData(long userId)
        {
            // Drops every owner grant whose owner id equals the user id.
            RemovePermissionInOwner(userId);
        }

        #endregion

        public UserService userService { get; set; }

        public void TakeoverUserData(long fromUserId, long toUserId)
        {
            // Moves the user's owner grants to toUserId; the repository limits the move to rows
            // whose owner tenant type is User.
            permissionInOwnerRepository.TakeoverUserData(fromUserId, toUserId);
        }
    }
}
