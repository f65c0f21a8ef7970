/*
 * Walks from a knowledge item to its library and the library's owner. Both helpers resolve
 * KnowledgeService from DIContainer, find the KnowledgeInBase placement by the item's Id, and load
 * its KnowledgeBase by KBId. GetOrganizationByKBOwnerId then passes the library's OwnerId to
 * OrganizationService.Get, whatever the library's tenant type.
 */
using Brivivel.Core.Components.KnowledgeManagement.Repositories;
using Brivivel.Core.Components.Organizations;
using Brivivel.Environment;

namespace Brivivel.Core.Components.KnowledgeManagement.Models
{
    public static class KnowledgeExtensions
    {
        /// <summary>
        /// 根据知识实例获取知识文库
        /// </summary>
        /// <param name="knowledge"></param>
        /// <returns></returns>
        public static KnowledgeBase GetKnowledgeBase(this Knowledge knowledge)
        {
            var knowledgeService = DIContainer.Resolve<KnowledgeService>();
            KnowledgeInBase knowledgeInBase = knowledgeService.GetKnowledgeInBaseByKnowledgeId(knowledge.Id);
            KnowledgeBase knowledgeBase = knowledgeService.GetKB(knowledgeInBase.KBId);
            return knowledgeBase;
        }
        /// <summary>
        /// 根据知识知识库的INownerId获取Organization
        /// </summary>
        /// <param name="knowledge"></param>
        /// <returns></returns>
        public static Organization GetOrganizationByKBOwnerId(this Knowledge knowledge)
        {
            var knowledgeService = DIContainer.Resolve<KnowledgeService>();
            KnowledgeInBase knowledgeInBase = knowledgeService.GetKnowledgeInBaseByKnowledgeId(knowledge.Id);
            KnowledgeBase knowledgeBase = knowledgeService.GetKB(knowledgeInBase.KBId);
            var organizationService = DIContainer.Resolve<OrganizationService>();
            Organization company = organizationService.Get(knowledgeBase.OwnerId);
            return company;
        }
    }
}
