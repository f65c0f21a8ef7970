/*
 * Adds two extension methods to FavoriteItemKeys that return fixed favorite category key strings,
 * one for knowledge bases and one for subjects; neither reads the instance it is called on, so
 * calling them on a null reference still returns the key.
 */
using Brivivel.Core.Components.Favorites;

namespace Brivivel.KB.Extensions
{
    public static class FavorteItemKeysExtensions
    {
        /// <summary>
        /// 获取描述图文库的收藏分类Key
        /// </summary>
        /// <param name="activityItemKeys"></param>
        /// <returns></returns>
        public static string KnowledgeBaseFavorite(this FavoriteItemKeys activityItemKeys)
        {
            return "KnowledgeBaseFavorite";
        }


        /// <summary>
        /// 获取描述专题【收藏】的收藏分类Key
        /// </summary>
        /// <param name="activityItemKeys"></param>
        /// <returns></returns>
        public static string SubjectFavorite(this FavoriteItemKeys activityItemKeys)
        {
            return "SubjectFavorite";
        }
    }
}
