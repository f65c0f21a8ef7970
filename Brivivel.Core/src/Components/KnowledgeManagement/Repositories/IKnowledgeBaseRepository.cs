/*
 * Declares knowledge base tree queries: one base per owner and tenant type, children optionally
 * with all descendants, ancestors, a whole tree from a given base, and user base ids.
 */
using System.Collections.Generic;
using Brivivel.Database.Repositories;
using Brivivel.Core.Components.KnowledgeManagement.Models;

namespace Brivivel.Core.Components.KnowledgeManagement.Repositories
{
    public interface IKnowledgeBaseRepository : IRepository<KnowledgeBase>
    {
        KnowledgeBase GetOwnerKB(long ownerId, string tenantTypeId);

        IEnumerable<KnowledgeBase> GetChildKBs(long kbId, bool includeDescendant = false);

        IEnumerable<KnowledgeBase> GetAncestorKBs(long kbId);

        IEnumerable<KnowledgeBase> GetKBTree(long kbId);

        IEnumerable<long> GetUserKBIds();
    }
}
