/*
 * Declares the link between knowledge items and bases, found by knowledge id or by base id plus
 * tenant type, with a hit counter and five counts that each take one DateTime.
 */
using System;
using System.Collections.Generic;
using Brivivel.Database.Repositories;
using Brivivel.Core.Components.KnowledgeManagement.Models;

namespace Brivivel.Core.Components.KnowledgeManagement.Repositories
{
    public interface IKnowledgeInBaseRepository : IRepository<KnowledgeInBase>
    {
        KnowledgeInBase GetByKnowledgeId(long knowledgeId);

        IEnumerable<KnowledgeInBase> GetByKBId(long kbId, string tenantTypeId);

        void AddKnowledgeHitCount(long knowledgeId);

        int GetCompanyKnowledgeCount(DateTime datetime);

        int GetPersonalKnowledgeCount(DateTime datetime);

        int GetKnowledgeCount(DateTime datetime);

        int GetWikiCount(DateTime datetime);

        int GetAttachmentCount(DateTime datetime);
    }
}
