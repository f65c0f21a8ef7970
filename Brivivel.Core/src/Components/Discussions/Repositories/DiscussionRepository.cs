using Brivivel.Database.Entities;
using Brivivel.Database.Repositories;
using Brivivel.Database;

namespace Brivivel.Core.Components.Discussions.Repositories
{
    /// <summary>
    /// 讨论组仓储。
    /// </summary>
    public class DiscussionRepository : Repository<Discussion>, IDiscussionRepository
    {
    }
}
