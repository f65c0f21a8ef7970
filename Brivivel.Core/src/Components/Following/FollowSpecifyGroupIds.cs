namespace Brivivel.Core.Components.Following
{
    /// <summary>
    /// These are reserved group ids. GetFollowed lists Mutual (-1) under UnGrouped (0).
    /// </summary>
    public static class FollowSpecifyGroupIds
    {
        /// <summary>
        /// 未分组
        /// </summary>
        public const int UnGrouped = 0;

        /// <summary>
        /// 互相关注
        /// </summary>
        public const int Mutual = -1;

    }
}
