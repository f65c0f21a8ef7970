/*
 * Adds two knowledge item favorite keys to the FavoriteItemKeys singleton, one for attachments and
 * one for wiki entries.
 */
using Brivivel.Core.Components.Favorites;

namespace Brivivel.Core.Components.KnowledgeManagement
{
    /// <summary>
    /// 收藏Key扩展方法
    /// </summary>
    public static class FavorteItemKeysExtensions
    {
        /// <summary>
        /// 知识条目：附件收藏。
        /// </summary>
        public static string AttachmentFavorite(this FavoriteItemKeys favorteItemKeys)
        {
            // The two keys are distinct fixed strings, so the two kinds of favorite stay apart.
            return "AttachmentFavorite";
        }

        /// <summary>
        /// 知识条目:wiki收藏。
        /// </summary>
        public static string WikiFavorite(this FavoriteItemKeys favorteItemKeys)
        {
            return "WikiFavorite";
        }
    }
}
