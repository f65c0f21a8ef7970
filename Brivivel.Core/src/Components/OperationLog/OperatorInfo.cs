using System;

namespace Brivivel.Core.Components.OperationLog
{
    /// <summary>
    /// 操作者信息：谁、从哪里、经哪个地址做的操作。
    /// </summary>
    [Serializable]
    public class OperatorInfo
    {
        /// <summary>
        /// 操作者用户ID
        /// </summary>
        public long OperatorUserId { get; set; }

        /// <summary>
        /// 操作者名称
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// 操作者IP
        /// </summary>
        public string OperatorIP { get; set; }

        /// <summary>
        /// 操作访问的地址
        /// </summary>
        public string AccessUrl { get; set; }
    }
}
