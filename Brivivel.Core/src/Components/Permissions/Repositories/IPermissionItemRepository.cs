using Brivivel.Core.Components.Permissions.Models;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Permissions.Repositories
{
    /// <summary>
    /// 权限项的数据访问，主键为权限项Key。
    /// </summary>
    public interface IPermissionItemRepository : IRepository<PermissionItem>
    {
    }
}
