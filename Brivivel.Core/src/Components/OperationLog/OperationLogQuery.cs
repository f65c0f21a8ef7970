/*
 * Filter for paged log reads: each filled value adds one AND condition, Keyword matches as a
 * substring, and both dates are inclusive bounds converted to UTC.
 */
using System;

namespace Brivivel.Core.Components.OperationLog
{
    /// <summary>
    /// 操作日志的查询条件；为 null 或空的条件不筛选。
    /// </summary>
    public class OperationLogQuery
    {
        public int? ApplicationId { get; set; }

        public string Source { get; set; }

        public string OperationType { get; set; }

        public long? OperatorUserId { get; set; }

        /// <summary>
        /// 操作者名称或操作对象名称里的关键字
        /// </summary>
        public string Keyword { get; set; }

        public DateTime? StartDateTime { get; set; }

        public DateTime? EndDateTime { get; set; }
    }
}
