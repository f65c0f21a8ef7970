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
        Tag = 2,
        /// <summary>
        /// 当前知识库
        /// </summary>
        KB = 3,
        /// <summary>
        /// 当前知识库及其所有子知识库
        /// </summary>
        CurrentAndAllChildren = 4,
        /// <summary>
        /// 未指定（同全部）
        /// </summary>
        Undefined = -1
    }
}
