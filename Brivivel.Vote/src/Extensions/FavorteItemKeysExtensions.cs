/*
 * Adds a constant favorite-item key for votes as an extension on FavoriteItemKeys.
 */
namespace Brivivel.Vote.Extensions
{
    public static class FavorteItemKeysExtensions
    {
        public static string VoteFavorite(this Brivivel.Core.Components.Favorites.FavoriteItemKeys activityItemKeys)
        {
            return "VoteFavorite";
        }
    }
}
