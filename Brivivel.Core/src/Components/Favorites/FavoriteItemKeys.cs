namespace Brivivel.Core.Components.Favorites
{
    /// <summary>
    /// 收藏Key。
    /// </summary>
    public class FavoriteItemKeys
    {
        /// <summary>
        /// 获取 FavoriteItemKeys 实例。
        /// </summary>
        public static FavoriteItemKeys Instance = new FavoriteItemKeys();

        /// <summary>
        /// The private constructor makes Instance the only object; keys are added by extension
        /// methods.
        /// </summary>
        private FavoriteItemKeys() { }
    }
}
