using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Favorites
{
    /// <summary>
    /// 收藏租户类型ID扩展方法类。
    /// </summary>
    public static class TenantTypeIdsExtensions
    {
        /// <summary>
        /// 收藏。
        /// </summary>
        public static string Favorite(this TenantTypeIds tenantTypeIds)
        {
            // FavoriteService uses this as the tenant type of the favorite count.
            return "Favorite";
        }
    }
}
