namespace Brivivel.Core.Components.Following
{
    /// <summary>
    /// Follow的排序字段
    /// </summary>
    public enum Follow_SortBy
    {
        /// <summary>
        /// 按照创建时间降序排序
        /// </summary>
        DateCreated_Desc = 0,
        /// <summary>
        /// 按照最后发表的时间降序排序
        /// </summary>
        LastContent_Desc = 1,

        /// <summary>
        /// 按照粉丝数量降序排序
        /// </summary>
        FollowerCount_Desc = 2

    }
}
