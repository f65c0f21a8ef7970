/*
 * Registers a counter entry for the favorite tenant type that gives no count type and no stage
 * days.
 */
using Brivivel.Core.Components.Counting;
using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Favorites
{
    /// <summary>
    /// 收藏计数注册。
    /// </summary>
    public class FavoriteCountRegister : ICountRegister
    {
        /// <summary>
        /// 租户类型ID
        /// </summary>
        public string TenantTypeId
        {
            get { return TenantTypeIds.Instance().Favorite(); }
        }

        /// <summary>
        /// 计数类型
        /// </summary>
        public string CountType
        {
            // Both CountType and StageDays return null rather than a name or an array, so code
            // that reads them gets null.
            get { return null; }
         }

        /// <summary>
        /// 需要记录的天数。
        /// </summary>
        public int[] StageDays
        {
            get { return null; }
        }
    }
}
