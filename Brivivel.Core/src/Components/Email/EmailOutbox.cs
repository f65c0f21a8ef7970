using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Email
{
    /// <summary>
    /// An SMTP account that mails are sent through, with a daily sending limit.
    /// </summary>
    [Serializable]
    [CacheSetting(true)]
    [TableName("EmailOutbox")]
    [PrimaryKey("Id", autoIncrement = true)]
    public class EmailOutbox : IEntity
    {
        public long Id { get; set; }

        /// <summary>
        /// 邮箱地址
        /// </summary>
        public string EmailAddress { get; set; }

        /// <summary>
        /// 登录名
        /// </summary>
        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// 发送邮件服务器
        /// </summary>
        public string Host { get; set; }

        public int Port { get; set; }

        public bool EnableSsl { get; set; }

        /// <summary>
        /// SMTP服务器需要身份验证
        /// </summary>
        public bool RequireCredential { get; set; }

        /// <summary>
        /// 强制使用本邮箱作为发件人
        /// </summary>
        public bool ForceAsMailFrom { get; set; }

        /// <summary>
        /// 每日发送上限
        /// </summary>
        public int DailyLimit { get; set; }

        /// <summary>
        /// 今日已发送数（DateLastSend 不是今天时从0算起）
        /// </summary>
        public int TodaySendCount { get; set; }

        /// <summary>
        /// 最后发送日期
        /// </summary>
        public DateTime DateLastSend { get; set; }

        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
