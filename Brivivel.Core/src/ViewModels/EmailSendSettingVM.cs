/*
 * Form model for email queue sending settings. AsEmailSetting copies its five values onto the
 * EmailSendSetting from the settings manager and returns it.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Brivivel.Core.ViewModels
{
	/// <summary>
	/// Only AdminEmailAddress is required among the addresses. NoReplyAddress may be empty, but it
	/// must be a valid address when given.
	/// </summary>
	public class EmailSendSettingVM
	{
		/// <summary>
		/// 接收邮件用户邮箱地址
		/// </summary>
		[EmailAddress(ErrorMessage = "请输入正确的邮箱地址")]
		[Display(Name = "管理员Email地址")]
		[Required(ErrorMessage = "请输入邮箱")]
		public string AdminEmailAddress { get; set; }

		/// <summary>
		/// NoReply 邮箱地址
		/// </summary>
		[EmailAddress(ErrorMessage = "请输入正确的邮箱地址")]
		[Display(Name = "NoReply邮件地址")]
		public string NoReplyAddress { get; set; }

		/// <summary>
		/// 每次从队列批量发送邮件的最大数量
		/// </summary>
		[RegularExpression(@"\d+", ErrorMessage = "请输入整数，-1表示没有限制")]
		[Display(Name = "每次从队列批量发送邮件的最大数量")]
		[Required(ErrorMessage = "必填")]
		public int BatchSendLimit { get; set; }

		/// <summary>
		/// 如果邮件在第一次发送失败，则最多尝试的次数
		/// </summary>
		[Required(ErrorMessage = "必填")]
		[Display(Name = "尝试发送次数")]
		[RegularExpression(@"\d+", ErrorMessage = "请输入整数")]
		public int NumberOfTries { get; set; }

		/// <summary>
		/// 离下一次发送动作的间隔(按分钟计)
		/// </summary>
		[Required(ErrorMessage = "必填")]
		[RegularExpression(@"\d+", ErrorMessage = "请输入整数")]
		[Display(Name = "邮件发送间隔")]
		public int SendTimeInterval { get; set; }

		public Components.Email.EmailSendSetting AsEmailSetting()
		{
			// Starts from the current settings, so fields this form lacks keep their values.
			// Nothing is saved here; the caller receives the updated object.
			var setting = Brivivel.Environment.DIContainer.Resolve<Brivivel.Core.Components.SiteSetting.ISettingsManager<Brivivel.Core.Components.Email.EmailSendSetting>>().Get();
			setting.AdminEmailAddress = AdminEmailAddress;
			setting.BatchSendLimit = BatchSendLimit;
			setting.NoReplyAddress = NoReplyAddress;
			setting.NumberOfTries = NumberOfTries;
			setting.SendTimeInterval = SendTimeInterval;

			return setting;
		}
	}
}
