namespace Brivivel.Core.Components.KnowledgeManagement.Search
{
    /// <summary>
    /// All (0) is the default value of this enum.
    /// </summary>
    public enum KnowledgeSearchRange
    {
        /// <summary>
        /// 全部
        /// </summary>
        All = 0,
        /// <summary>
        /// 标题
        /// </summary>
        Title = 1,
        /// <summary>
        /// 标签
        /// </summary>
        Tag = 2
    }
}
