/*
 * Repository for knowledge templates that adds nothing to the generic Repository base.
 */
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.KnowledgeManagement.Repositories
{
    public class KnowledgeTemplateRepository : Repository<KnowledgeTemplate>, IKnowledgeTemplateRepository
    {
    }
}
