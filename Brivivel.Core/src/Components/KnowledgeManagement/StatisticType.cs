namespace Brivivel.Core.Components.KnowledgeManagement
{
    /// <summary>
    /// 统计类型
    /// </summary>
    public enum StatisticType
    {
        /// <summary>
        /// 按天统计
        /// </summary>
        Day = 0,

        /// <summary>
        /// 按月统计
        /// </summary>
        Month = 1

    }
}
