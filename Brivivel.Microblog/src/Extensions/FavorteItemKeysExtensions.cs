/*
 * Extension methods returning fixed favorite item key strings for microblog shares and notices;
 * the receiver argument is not read.
 */
using Brivivel.Core.Components.Favorites;

namespace Brivivel.Microblog.Extensions
{
    public static class FavorteItemKeysExtensions
    {
        public static string MicroblogFavorite(this FavoriteItemKeys activityItemKeys)
        {
            return "MicroblogFavorite";
        }

        public static string NoticeFavorite(this FavoriteItemKeys activityItemKeys)
        {
            return "NoticeFavorite";
        }
    }
}
