using Brivivel.Core.Components.Permissions.Models;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Permissions.Repositories
{
    /// <summary>
    /// 角色的数据访问，主键为角色名。
    /// </summary>
    public interface IRoleRepository : IRepository<Role>
    {
    }
}
