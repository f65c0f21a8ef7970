/*
 * Adds the knowledge-base permission keys to PermissionItemKeys as extension methods. Each returns
 * a fixed string equal to its own name and ignores the receiver instance.
 */
using Brivivel.Core.Components.Permissions;

namespace Brivivel.Core.Components.KnowledgeManagement
{
    public static class PermissionItemKeysExtensions
    {
        /// <summary>
        /// 浏览知识库的权限键。
        /// </summary>
        public static string KB_View(this PermissionItemKeys permissionItemKeys)
        {
            return "KB_View";
        }

        /// <summary>
        /// 管理知识库的权限键。
        /// </summary>
        public static string KB_Manage(this PermissionItemKeys permissionItemKeys)
        {
            return "KB_Manage";
        }

        /// <summary>
        /// 向知识库发起发布的的权限键。
        /// </summary>
        public static string KB_AddKnowledge(this PermissionItemKeys permissionItemKeys)
        {
            return "KB_AddKnowledge";
        }
    }
}
