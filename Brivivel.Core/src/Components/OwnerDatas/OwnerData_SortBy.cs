namespace Brivivel.Core.Components.OwnerDatas
{
    /// <summary>
    /// OwnerData的排序字段
    /// </summary>
    public enum OwnerData_SortBy
    {
        /// <summary>
        /// 默认排序, 数字型数据降序排序
        /// </summary>
        LongValue_DESC = 0,

        /// <summary>
        /// 同 LongValue_DESC
        /// </summary>
        LongValue = LongValue_DESC,

        /// <summary>
        /// 小数型数据降序排序
        /// </summary>
        DecimalValue_DESC = 1

    }
}
