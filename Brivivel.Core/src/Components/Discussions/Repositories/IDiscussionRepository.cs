using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Discussions.Repositories
{
    /// <summary>
    /// 讨论组仓储接口。
    /// </summary>
    public interface IDiscussionRepository : IRepository<Discussion>
    {
    }
}
