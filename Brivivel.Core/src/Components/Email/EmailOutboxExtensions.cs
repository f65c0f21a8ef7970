/*
 * Copies an outbox into the view model used to edit it.
 */
using Brivivel.Core.ViewModels;

namespace Brivivel.Core.Components.Email
{
    /// <summary>
    /// 发件箱的扩展方法
    /// </summary>
    public static class EmailOutboxExtensions
    {
        /// <summary>
        /// 转为编辑用的视图模型
        /// </summary>
        public static EmailOutboxVM AsEmailOutboxVM(this EmailOutbox outbox)
        {
            // The sending state, TodaySendCount and DateLastSend, is not copied, so only the
            // configuration reaches the editor, including the stored password.
            return new EmailOutboxVM
            {
                Id = outbox.Id,
                EmailAddress = outbox.EmailAddress,
                UserName = outbox.UserName,
                Password = outbox.Password,
                Host = outbox.Host,
                Port = outbox.Port,
                EnableSsl = outbox.EnableSsl,
                RequireCredential = outbox.RequireCredential,
                ForceAsMailFrom = outbox.ForceAsMailFrom,
                DailyLimit = outbox.DailyLimit
            };
        }
    }
}
