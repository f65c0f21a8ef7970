using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;

namespace Brivivel.Core.Components.Email
{
    /// <summary>
    /// 邮件发送设置：管理员与NoReply地址，队列的批量、重试次数与重试间隔
    /// </summary>
    [Serializable]
    [CacheSetting(true)]
    public class EmailSendSetting : IEntity
    {
        public EmailSendSetting()
        {
            BatchSendLimit = 100;
            NumberOfTries = 3;
            SendTimeInterval = 5;
        }

        /// <summary>
        /// 管理员Email地址
        /// </summary>
        public string AdminEmailAddress { get; set; }

        /// <summary>
        /// NoReply邮件地址
        /// </summary>
        public string NoReplyAddress { get; set; }

        /// <summary>
        /// 每次从队列批量发送邮件的最大数量，-1表示没有限制
        /// </summary>
        public int BatchSendLimit { get; set; }

        /// <summary>
        /// 发送失败时最多尝试的次数
        /// </summary>
        public int NumberOfTries { get; set; }

        /// <summary>
        /// 失败后到下一次发送的间隔（分钟）
        /// </summary>
        public int SendTimeInterval { get; set; }

        /// <summary>
        /// The key is the type's full name, so there is one record of these settings.
        /// </summary>
        object IEntity.EntityId
        {
            get { return typeof(EmailSendSetting).FullName; }
        }
    }
}
