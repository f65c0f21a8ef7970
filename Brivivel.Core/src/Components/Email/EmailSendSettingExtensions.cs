/*
 * Copies the mail send settings into the view model used to edit them.
 */
using Brivivel.Core.ViewModels;

namespace Brivivel.Core.Components.Email
{
    /// <summary>
    /// 邮件发送设置的扩展方法
    /// </summary>
    public static class EmailSendSettingExtensions
    {
        /// <summary>
        /// 转为编辑用的视图模型
        /// </summary>
        public static EmailSendSettingVM AsEmailSettingVM(this EmailSendSetting setting)
        {
            // Every settable value is copied; defaults such as a batch limit of 100 come from the
            // settings object, not from here.
            return new EmailSendSettingVM
            {
                AdminEmailAddress = setting.AdminEmailAddress,
                NoReplyAddress = setting.NoReplyAddress,
                BatchSendLimit = setting.BatchSendLimit,
                NumberOfTries = setting.NumberOfTries,
                SendTimeInterval = setting.SendTimeInterval
            };
        }
    }
}
