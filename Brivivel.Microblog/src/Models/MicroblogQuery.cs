using Brivivel.Core.Components.Attachments;
using System;

namespace Brivivel.Microblog.Models
{
    /// <summary>
    /// Filter for the admin listing; a null or empty member is expected to leave that condition out
    /// of the query.
    /// </summary>
    public class MicroblogQuery
    {
        /// <summary>
        /// 正文关键字
        /// </summary>
        public string Keyword { get; set; }

        /// <summary>
        /// 发布人ID
        /// </summary>
        public long? UserId { get; set; }

        /// <summary>
        /// 租户类型ID
        /// </summary>
        public string TenantTypeId { get; set; }

        /// <summary>
        /// 所有者ID
        /// </summary>
        public long? OwnerId { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// 附件类型
        /// </summary>
        public MediaType? MediaType { get; set; }

        /// <summary>
        /// 是否原创
        /// </summary>
        public bool? isOriginal { get; set; }
    }
}
