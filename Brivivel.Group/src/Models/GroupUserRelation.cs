namespace Brivivel.Group.Models
{
    /// <summary>
    /// 群组与用户之间的关系
    /// </summary>
    public enum GroupUserRelation
    {
        /// <summary>
        /// 我加入的组
        /// </summary>
        Joined,

        /// <summary>
        /// 我创建的组
        /// </summary>
        Created
    }
}
