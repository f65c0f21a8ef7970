/*
 * Adds recommendation point item keys to PointItemKeys; each returns a fixed string that
 * PointService.GetPointItem can look up as an ItemKey.
 */
using Brivivel.Core.Components.Points;

namespace Brivivel.Core.Components.Recommend
{
    /// <summary>
    /// 推荐的积分项目Key。
    /// </summary>
    public static class PointItemKeysExtensions
    {
        /// <summary>
        /// 用户被推荐
        /// </summary>
        public static string RecommendUser(this PointItemKeys pointItemKeys)
        {
            return "RecommendUser";
        }

        /// <summary>
        /// 内容被推荐
        /// </summary>
        public static string RecommendContent(this PointItemKeys pointItemKeys)
        {
            return "RecommendContent";
        }
    }
}
