/*
 * Per tenant type, builds a knowledge base URL from an owner id and optional knowledge base id,
 * and tells whether a user leads that owner's base.
 */
using Brivivel.Core.Components.KnowledgeManagement.Models;

namespace Brivivel.Core.Components.KnowledgeManagement
{
    public interface IKnowledgeBaseProvider
    {
        string TenantTypeId { get; }

        /// <summary>
        /// 获得知识库该知识库的路径
        /// </summary>
        string KbUrl(long ownerId, long? kbId = null);

        /// <summary>
        /// 判断一个用户是否是该知识库管理员
        /// </summary>
        /// <param name="ownerId">资源所有者ID</param>
        /// <param name="userId">用户ID</param>
        bool IsKBLeader(long ownerId, long userId);
    }
}
