/*
 * Manages SMTP outboxes, sends mail through them and works a database mail queue. Send tries the
 * stored outboxes in Id order and skips any outbox at its daily limit after resetting an old day's
 * count in memory. The private Send overload delivers through SmtpClient, then raises and saves
 * that outbox's count. Queue handling spans calls: Dequeue hands out due entries without removing
 * them, and the caller reports each id back through Delete after success or SendFailed after
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography;
using Brivivel.Core.Components.Email.Repositories;
using Brivivel.Database.Repositories;
using Brivivel.Logging;

namespace Brivivel.Core.Components.Email
{
    /// <summary>
    /// 邮件业务逻辑：发件箱的管理，经发件箱（System.Net.Mail）发送邮件，邮件队列，验证码
    /// </summary>
    public class EmailService
    {
        /// <summary>
        /// Both repositories are created per service instance, not passed in.
        /// </summary>
        private IRepository<EmailOutbox> outboxRepository = new Repository<EmailOutbox>();
        private IEmailQueueRepository emailQueueRepository = new EmailQueueRepository();

        /// <summary>
        /// 常用邮箱服务商的SMTP配置，按邮箱域名
        /// </summary>
        private static readonly Dictionary<string, EmailOutbox> defaultConfigs = new Dictionary<string, EmailOutbox>(StringComparer.OrdinalIgnoreCase)
        {
            { "qq.com", new EmailOutbox { Host = "smtp.qq.com", Port = 465, EnableSsl = true, RequireCredential = true, ForceAsMailFrom = true, DailyLimit = 100 } },
            { "163.com", new EmailOutbox { Host = "smtp.163.com", Port = 25, EnableSsl = false, RequireCredential = true, ForceAsMailFrom = true, DailyLimit = 200 } },
            { "126.com", new EmailOutbox { Host = "smtp.126.com", Port = 25, EnableSsl = false, RequireCredential = true, ForceAsMailFrom = true, DailyLimit = 200 } },
            { "sina.com", new EmailOutbox { Host = "smtp.sina.com", Port = 25, EnableSsl = false, RequireCredential = true, ForceAsMailFrom = true, DailyLimit = 200 } },
            { "gmail.com", new EmailOutbox { Host = "smtp.gmail.com", Port = 587, EnableSsl = true, RequireCredential = true, ForceAsMailFrom = true, DailyLimit = 500 } }
        };

        #region 发件箱

        public void CreateOutbox(EmailOutbox outbox)
        {
            outboxRepository.Insert(outbox);
        }

        public void UpdateOutbox(EmailOutbox outbox)
        {
            outboxRepository.Update(outbox);
        }

        public void DeleteOutbox(long outboxId)
        {
            outboxRepository.DeleteByEntityId(outboxId);
        }

        public EmailOutbox GetOutbox(long outboxId)
        {
            return outboxRepository.Get(outboxId);
        }

        public IEnumerable<EmailOutbox> GetOutboxes()
        {
            return outboxRepository.GetAll("Id");
        }

        /// <summary>
        /// 邮箱域名的默认SMTP配置，未知域名时为null
        /// </summary>
        public EmailOutbox GetOutboxDefaultConfig(string domain)
        {
            EmailOutbox config;
            // Domain lookup ignores case; a null, empty or unknown domain yields null.
            if (string.IsNullOrEmpty(domain) || !defaultConfigs.TryGetValue(domain, out config))
            {
                return null;
            }
            // A fresh copy is returned so that a caller filling in the address and credentials
            // cannot alter the shared table; Id, EmailAddress, UserName and Password are left
            // unset.
            return new EmailOutbox
            {
                Host = config.Host,
                Port = config.Port,
                EnableSsl = config.EnableSsl,
                RequireCredential = config.RequireCredential,
                ForceAsMailFrom = config.ForceAsMailFrom,
                DailyLimit = config.DailyLimit
            };
        }

        /// <summary>
        /// 经发件箱向它自己发送一封测试邮件
        /// </summary>
        public bool TestOutbox(long outboxId)
        {
            var outbox = GetOutbox(outboxId);
            if (outbox == null)
            {
                return false;
            }
            // No From is set, so the private Send uses the outbox's own address; a successful test
            // counts toward that outbox's daily total.
            var message = new MailMessage();
            message.To.Add(outbox.EmailAddress);
            message.Subject = "测试邮件";
            message.Body = "这是一封测试邮件，收到说明发件箱配置正确。";
            return Send(message, outbox);
        }

        #endregion

        #region 发送

        /// <summary>
        /// 经今日未达上限的发件箱发送邮件，一个失败时换下一个
        /// </summary>
        public bool Send(MailMessage message)
        {
            // Outboxes are tried in Id order, and the first one that sends successfully ends the
            // loop.
            foreach (var outbox in GetOutboxes().ToList())
            {
                // An outbox with DailyLimit 100 and TodaySendCount 100 from an earlier UTC day
                // resets to 0 here and is used again; the reset is saved only if this outbox then
                // sends.
                ResetDailyCount(outbox);
                if (outbox.TodaySendCount >= outbox.DailyLimit)
                {
                    continue;
                }
                if (Send(message, outbox))
                {
                    return true;
                }
            }
            // Reached when there are no outboxes, all of them are at their limits, or every
            // attempt failed.
            return false;
        }

        /// <summary>
        /// 取出到了发送时间的邮件，键为队列项Id
        /// </summary>
        /// <param name="maxNumber">最多取出的数量，-1表示没有限制</param>
        public Dictionary<int, MailMessage> Dequeue(int maxNumber)
        {
            var emails = new Dictionary<int, MailMessage>();
            // Items stay in the queue, and the returned ids let the caller pass them to Delete or
            // SendFailed; a maxNumber of zero or less fetches all due items.
            foreach (var item in emailQueueRepository.Dequeue(maxNumber))
            {
                emails[item.Id] = item.AsMailMessage();
            }
            return emails;
        }

        /// <summary>
        /// 记录发送失败：隔 sendTimeInterval 分钟再试，已试 numberOfTries 次的从队列中删除
        /// </summary>
        public void SendFailed(IEnumerable<int> ids, int sendTimeInterval, int numberOfTries)
        {
            foreach (int id in ids)
            {
                var item = emailQueueRepository.Get(id);
                // Ids that are no longer in the queue are skipped.
                if (item == null)
                {
                    continue;
                }
                // With numberOfTries 3, an item that has failed twice reaches 3 here and is
                // deleted, while an item failing for the first time reaches 1 and waits
                // sendTimeInterval minutes.
                item.NumberOfTries++;
                if (item.NumberOfTries >= numberOfTries)
                {
                    emailQueueRepository.Delete(item);
                }
                else
                {
                    item.NextTryTime = DateTime.UtcNow.AddMinutes(sendTimeInterval);
                    emailQueueRepository.Update(item);
                }
            }
        }

        /// <summary>
        /// 从队列中删除
        /// </summary>
        public void Delete(IEnumerable<int> ids)
        {
            foreach (int id in ids)
            {
                emailQueueRepository.DeleteByEntityId(id);
            }
        }

        #endregion

        /// <summary>
        /// 生成6位数字验证码
        /// </summary>
        public string CreateVerifyCode()
        {
            var bytes = new byte[4];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }
            // The unsigned value modulo 900000 falls in 0 to 899999, and adding 100000 gives
            // 100000 to 999999, so the code always has six digits with no leading zero; for
            // example, 1234567 gives 334567 + 100000 = 434567.
            int number = (int)(BitConverter.ToUInt32(bytes, 0) % 900000) + 100000;
            return number.ToString();
        }

        /// <summary>
        /// 邮箱域名的网页邮箱地址
        /// </summary>
        public string GetEmailSiteUrl(string domain)
        {
            if (string.IsNullOrEmpty(domain))
            {
                return string.Empty;
            }
            // The result is just "mail." put before the given domain; nothing checks that such a
            // site exists.
            return "http://mail." + domain;
        }

        private bool Send(MailMessage message, EmailOutbox outbox)
        {
            try
            {
                // An existing From is replaced when none is set or the outbox forces itself as
                // sender; the old display name is kept, so a named sender still shows that name
                // with the outbox's address.
                if (message.From == null || outbox.ForceAsMailFrom)
                {
                    message.From = new MailAddress(outbox.EmailAddress, message.From == null ? null : message.From.DisplayName);
                }
                using (var client = new SmtpClient(outbox.Host, outbox.Port))
                {
                    client.EnableSsl = outbox.EnableSsl;
                    client.DeliveryMethod = SmtpDeliveryMethod.Network;
                    // Credentials are attached only when the outbox is marked as needing them.
                    if (outbox.RequireCredential)
                    {
                        client.Credentials = new NetworkCredential(outbox.UserName, outbox.Password);
                    }
                    client.Send(message);
                }
                // The count and last-send time change only after client.Send returns, so a failed
                // send uses no quota; this update also saves any reset made by ResetDailyCount.
                outbox.TodaySendCount++;
                outbox.DateLastSend = DateTime.UtcNow;
                UpdateOutbox(outbox);
                return true;
            }
            catch (Exception e)
            {
                // Any exception, whether from address parsing or SMTP, is logged and turned into
                // false so that Send(message) can move on to the next outbox.
                LoggerFactory.GetLogger().Error(e, string.Format("经发件箱{0}发送邮件失败", outbox.EmailAddress));
                return false;
            }
        }

        private void ResetDailyCount(EmailOutbox outbox)
        {
            // Dates are compared in UTC, matching DateLastSend, which is written with
            // DateTime.UtcNow.
            if (outbox.DateLastSend.Date != DateTime.UtcNow.Date && outbox.TodaySendCount > 0)
            {
                outbox.TodaySendCount = 0;
            }
        }
    }
}
