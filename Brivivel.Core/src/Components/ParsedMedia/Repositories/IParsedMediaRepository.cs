using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.ParsedMedia.Repositories
{
    /// <summary>
    /// 解析媒体仓储接口。
    /// </summary>
    public interface IParsedMediaRepository : IRepository<ParsedMedia>
    {
    }
}
