/*
 * Declares the user-to-role link: clearing a role, one link by user and role, or all links of a
 * user or a role.
 */
using Brivivel.Core.Components.Permissions.Models;
using Brivivel.Database.Repositories;
using System.Collections.Generic;

namespace Brivivel.Core.Components.Permissions.Repositories
{
    public interface IUserInRoleRepository : IRepository<UserInRole>
    {
        void Delete(string roleName);

        UserInRole Get(long userId, string roleName);

        IEnumerable<UserInRole> Gets(long userId);

        IEnumerable<UserInRole> Gets(string roleName);
    }
}
