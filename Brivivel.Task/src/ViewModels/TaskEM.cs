using System;
using System.Collections.Generic;

namespace Brivivel.Task.ViewModels
{
    /// <summary>
    /// 编辑任务
    /// </summary>
    public class TaskEM
    {
        /// <summary>
        /// 任务id
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// 任务名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 任务描述
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 启动时间
        /// </summary>
        public DateTime DateToStart { get; set; }
        /// <summary>
        /// 截至时间
        /// </summary>
        public DateTime? DateToFinish { get; set; }
        /// <summary>
        /// 负责人id
        /// </summary>
        public long ManagerId { get; set; }
        /// <summary>
        /// 参与人id
        /// </summary>
        public IEnumerable<long> PartnerIds { get; set; }
        /// <summary>
        /// 审核人id
        /// </summary>
        public IEnumerable<long> OnlookerIds { get; set; }
        /// <summary>
        /// 附件组
        /// </summary>
        public IEnumerable<long> AttachmentIds { get; set; }
    }
}
