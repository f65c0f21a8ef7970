/*
 * Answers knowledge-base URL and leadership questions for the KB area. URLs come from the site URL
 * helper, and leadership is decided at company level through the organization service.
 */
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.TenantTypes;
using Brivivel.KB.Extensions;
using Brivivel.Core;
using Brivivel.Core.Components.Organizations;

namespace Brivivel.KB.Providers
{
    /// <summary>
    /// 知识库提供者扩展
    /// </summary>
    public class KnowledgeBaseProvider : IKnowledgeBaseProvider
    {
        /// <summary>
        /// 机构服务接口
        /// </summary>
        public OrganizationService organizationService { get; set; }

        /// <summary>
        /// 租户类型编号
        /// </summary>
        public string TenantTypeId
        {
            get { return TenantTypeIds.Instance().KnowledgeBase(); }
        }
        /// <summary>
        /// 文库路径
        /// </summary>
        /// <param name="kbId"></param>
        /// <returns></returns>
        public string KbUrl(long ownerId, long? kbId = null)
        {
            // The URL is built from kbId alone, and a null id is passed to the URL helper as it
            // is.
            return SiteUrls.Instance().KnowledgeBase(kbId);
        }

        public bool IsKBLeader(long ownerId, long userId)
        {
            var comp = organizationService.GetCompany();
            // A user is leader for every owner exactly when they are the company's user in charge.
            // If no one is in charge, the answer is false.
            if (comp.UserInCharge == userId && comp.UserInCharge != null) return true;
            return false;
        }
    }
}
