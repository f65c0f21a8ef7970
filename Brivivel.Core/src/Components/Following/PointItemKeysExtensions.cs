using Brivivel.Core.Components.Points;

namespace Brivivel.Core.Components.Following
{
    /// <summary>
    /// 关注相关的积分项Key。
    /// </summary>
    public static class PointItemKeysExtensions
    {
        /// <summary>
        /// 关注同事。
        /// </summary>
        public static string FollowUser(this PointItemKeys pointItemKeys)
        {
            // Returns the key as a fixed string; the extension form lets it be reached from any
            // PointItemKeys value.
            return "FollowUser";
        }

        /// <summary>
        /// 取消关注同事。
        /// </summary>
        public static string CancelFollowUser(this PointItemKeys pointItemKeys)
        {
            return "CancelFollowUser";
        }
    }
}
