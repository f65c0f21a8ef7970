/*
 * A stored queue entry for one outgoing mail, which AsMailMessage turns back into a MailMessage
 * for sending. The queue picks entries by NextTryTime and Priority, and failed sends raise
 * NumberOfTries until the entry is dropped.
 */
using System;
using System.Net.Mail;
using System.Text;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Email
{
    /// <summary>
    /// A mail waiting in the send queue; addresses are kept as MailAddressCollection text
    /// (comma separated).
    /// </summary>
    [Serializable]
    [TableName("EmailQueue")]
    [PrimaryKey("Id", autoIncrement = true)]
    public class EmailQueueItem : IEntity
    {
        public int Id { get; set; }

        /// <summary>
        /// 优先级（System.Net.Mail.MailPriority）
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// A single address that MailAddress can parse; when it is empty, From stays unset and the
        /// sending outbox's own address is used instead.
        /// </summary>
        public string MailFrom { get; set; }

        /// <summary>
        /// One or more comma-separated addresses, parsed by MailAddressCollection.Add when the mail
        /// is rebuilt; MailCc and MailBcc use the same form.
        /// </summary>
        public string MailTo { get; set; }

        public string MailCc { get; set; }

        public string MailBcc { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public bool IsBodyHtml { get; set; }

        /// <summary>
        /// 已尝试发送的次数
        /// </summary>
        public int NumberOfTries { get; set; }

        /// <summary>
        /// 下次可发送的时间（UTC）
        /// </summary>
        public DateTime NextTryTime { get; set; }

        public DateTime DateCreated { get; set; }

        /// <summary>
        /// 还原为邮件
        /// </summary>
        public MailMessage AsMailMessage()
        {
            // Each address field is applied only when it is non-empty, so a blank Cc or Bcc adds
            // no recipients.
            var message = new MailMessage();
            if (!string.IsNullOrEmpty(MailFrom))
            {
                message.From = new MailAddress(MailFrom);
            }
            if (!string.IsNullOrEmpty(MailTo))
            {
                message.To.Add(MailTo);
            }
            if (!string.IsNullOrEmpty(MailCc))
            {
                message.CC.Add(MailCc);
            }
            if (!string.IsNullOrEmpty(MailBcc))
            {
                message.Bcc.Add(MailBcc);
            }
            message.Subject = Subject;
            message.Body = Body;
            message.IsBodyHtml = IsBodyHtml;
            // Priority is stored as the integer value of MailPriority and cast back here.
            message.Priority = (MailPriority)Priority;
            // UTF-8 for the subject and body keeps non-ASCII text, such as Chinese, intact in the
            // sent mail.
            message.SubjectEncoding = Encoding.UTF8;
            message.BodyEncoding = Encoding.UTF8;
            return message;
        }

        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
