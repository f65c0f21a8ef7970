/*
 * Picks, from every ICommentUrlGetter registered in DIContainer, the one whose TenantTypeId
 * matches the given id, ignoring case.
 */
using Brivivel.Core.TenantTypes;
using Brivivel.Environment;
using System.Linq;

namespace Brivivel.Core.Components.Comments
{
    /// <summary>
    /// 评论链接解析类的工厂类
    /// </summary>
    public static class CommentUrlGetterFactory
    {
        /// <summary>
        /// 动态获取评论链接解析类
        /// </summary>
        /// <param name="tenantTypeId">一级租户的Id</param>
        public static ICommentUrlGetter Get(string tenantTypeId)
        {
            // Every call resolves the full set of getters again. With no match, or with a null
            // tenantTypeId, FirstOrDefault yields null, which the Comment extensions turn into an
            // empty URL.
            return DIContainer.Resolve<System.Collections.Generic.IEnumerable<ICommentUrlGetter>>()
                              .Where(n => n.TenantTypeId.Equals(tenantTypeId, System.StringComparison.InvariantCultureIgnoreCase))
                              .FirstOrDefault();
        }
    }
}
