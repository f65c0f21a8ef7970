/*
 * Provides knowledge base integration for project teams. It reports the project tenant type and
 * builds a knowledge base URL on the project home page's teamKnowledgeBase section. It decides who
 * leads the knowledge base by comparing a user with the project's person in charge, looked up
 * through the injected project service.
 */
using Brivivel.Core;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.TenantTypes;
using Brivivel.Project.Extensions;
using Brivivel.Project.Services;

namespace Brivivel.Project.Providers
{
    public class ProjectKnowledgeBaseProvider : IKnowledgeBaseProvider
    {
         //组织 Service
        public OrganizationService organizationService { get; set; }
        /// <summary>
        /// Must be assigned before IsKBLeader is called; the method dereferences it without a
        /// check.
        /// </summary>
        public ProjectService projectService { get; set; }

        public string TenantTypeId
        {
            get { return TenantTypeIds.Instance().Project(); }
        }

        public string KbUrl(long ownerId, long? kbId = null)
        {
            return SiteUrls.Instance().ProjectHome(ownerId, "teamKnowledgeBase", kbId);
        }

        /// <summary>
        /// 判断用户是否知识库组长
        /// </summary>
        /// <param name="ownerId">团队Id，即项目Id</param>
        /// <param name="userId">用户Id</param>
        /// <returns></returns>
        public bool IsKBLeader(long ownerId, long userId)
        {
            // Get returns null for an unknown ownerId.
            var project = projectService.Get(ownerId);
            // Only the project's UserInCharge counts as leader, so a missing project or any other
            // user yields false.
            if (project != null && project.UserInCharge == userId)
            {
                return true;
            }
            return false;
        }
    }
}
