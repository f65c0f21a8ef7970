using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.KnowledgeManagement.Repositories
{
    /// <summary>
    /// 知识模板仓储接口。
    /// </summary>
    public interface IKnowledgeTemplateRepository : IRepository<KnowledgeTemplate>
    {
    }
}
