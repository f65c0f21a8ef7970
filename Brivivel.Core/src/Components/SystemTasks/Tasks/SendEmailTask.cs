/*
 * Sends one batch of queued emails: it dequeues up to the configured batch limit, tries each
 * message, reports the failed ones together with the send interval and try limit, then deletes the
 * sent ones. A static write lock spans the whole run, so two runs of this task in one process do
 * not overlap.
 */
using System.Collections.Generic;
using System.Net.Mail;
using System.Threading;
using Brivivel.Core.Components.Email;
using Brivivel.Core.Components.SiteSetting;
using Brivivel.Environment;

namespace Brivivel.Core.Components.SystemTasks.Tasks
{
	/// <summary>
	/// 发送邮件
	/// </summary>
    public class SendEmailTask : ITask
    {
        /// <summary>
        /// Static, so one lock is shared by every instance of the task.
        /// </summary>
        static readonly ReaderWriterLockSlim RWLock = new ReaderWriterLockSlim();

        public void Execute(SystemTask taskDetail = null)
        {
            var emailService = DIContainer.Resolve<EmailService>();
            var successEmails = new List<int>();
            var failedEmails = new List<int>();

            var smtpSetting = DIContainer.Resolve<ISettingsManager<EmailSendSetting>>();
            var emailSendSetting = smtpSetting.Get();

            RWLock.EnterWriteLock();

            try
            {
                // Each dequeued item pairs a key with a message; only the key is recorded for the
                // follow-up calls.
                var emails = emailService.Dequeue(emailSendSetting.BatchSendLimit);
                foreach (var email in emails)
                {
                    var success = emailService.Send(email.Value);
                    if(success)
                    {
                        successEmails.Add(email.Key);
                    }
                    else
                    {
                        failedEmails.Add(email.Key);
                    }
                }

            }
            finally
            {
                // The nested finally blocks make failure reporting, deletion of sent items and
                // lock release each happen even if an earlier step throws, with the lock released
                // last.
                try
                {
                    emailService.SendFailed(failedEmails,emailSendSetting.SendTimeInterval,emailSendSetting.NumberOfTries);
                }
                finally
                {
                    try
                    {
                        emailService.Delete(successEmails);
                    }
                    finally
                    {
                        RWLock.ExitWriteLock();
                    }
                }

            }
        }
    }
}
