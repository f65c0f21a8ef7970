/*
 * Stores roles with only the generic Repository base behaviour.
 */
namespace Brivivel.Core.Components.Permissions.Repositories
{
    public class RoleRepository : Brivivel.Database.Repositories.Repository<Models.Role>, IRoleRepository
    {
        
    }
}
