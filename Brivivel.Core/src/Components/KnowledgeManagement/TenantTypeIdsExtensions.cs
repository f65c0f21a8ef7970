using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.KnowledgeManagement
{
    /// <summary>
    /// 知识库。
    /// </summary>
    public static class TenantTypeIdsExtensions
    {
        /// <summary>
        /// 知识库。
        /// </summary>
        public static string KnowledgeBase(this TenantTypeIds tenantTypeIds)
        {
            // Fixed tenant type ID; the extension form makes it reachable from any TenantTypeIds
            // value.
            return "KnowledgeBase";
        }
    }
}
