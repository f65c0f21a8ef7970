/*
 * Stores permission items with only the generic Repository base behaviour.
 */
namespace Brivivel.Core.Components.Permissions.Repositories
{
    public class PermissionItemRepository : Brivivel.Database.Repositories.Repository<Models.PermissionItem>, IPermissionItemRepository
    {
        
    }
}
