namespace Brivivel.Core.Components.Tags
{
    /// <summary>
    /// Only DateCreated (4) sorts ascending, and every other member sorts descending.
    /// OwnerCountDesc (0) is the default value.
    /// </summary>
    public enum SortBy_Tag
    {
        /// <summary>
        /// 使用者数降序
        /// </summary>
       OwnerCountDesc = 0,
        /// <summary>
        /// 文章数降序
        /// </summary>
        ItemCountDesc = 1,
        /// <summary>
        /// 昨日文章数降序
        /// </summary>
        PreDayItemCountDesc = 2,
        /// <summary>
        /// 上周文章数降序
        /// </summary>
        PreWeekItemCountDesc = 3,

        /// <summary>
        /// 创建时间升序
        /// </summary>
        DateCreated = 4,

        /// <summary>
        /// 创建时间降序
        /// </summary>
        DateCreatedDesc = 5
    }
}
