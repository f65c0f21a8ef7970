/*
 * Form model for an SMTP outbox account, with defaults for port, SSL, credentials, sender forcing
 * and a daily sending limit. AsEmailOutbox copies every field onto the stored outbox when Id is
 * set, or onto a new one otherwise. It returns the outbox without saving it.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Brivivel.Core.ViewModels
{
    public class EmailOutboxVM
    {
		public long Id { get; set; }
		/// <summary>
		/// Starts as the literal "userName" rather than null, so a new model passes Required until
		/// the field is cleared.
		/// </summary>
		private string userName = "userName";

        /// <summary>
        /// 邮箱地址
        /// </summary>
		[Display(Name = "邮箱地址")]
        [Required(ErrorMessage = "请输入用户邮箱地址")]
        [RegularExpression(@"^[\w-]+(\.[\w-]+)*@[\w-]+(\.[\w-]+)+$", ErrorMessage = "请输入正确邮箱")]
		public string EmailAddress { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        [Required(ErrorMessage = "请输入邮箱登录名")]
        [Display(Name = "用户名")]
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }
        /// <summary>
        /// 密码
        /// </summary>
        [Required(ErrorMessage = "请输入邮箱密码")]
        [Display(Name = "密码")]
        public string Password { get; set; }
		
        /// <summary>
        /// Same placeholder pattern as userName: "host" is the starting value.
        /// </summary>
        private string host = "host";
        /// <summary>
        /// 发送邮件服务器
        /// </summary>
        [Display(Name = "发送邮件服务器")]
        [Required(ErrorMessage = "请输入发送邮件服务器地址")]
        public string Host
        {
            get { return host; }
            set { host = value; }
        }
		
		/// <summary>
		/// Defaults to 25, and Range limits bound values to 0 through 65535.
		/// </summary>
		private int port = 25;
		[Range(0, 65535, ErrorMessage = "端口号必须介于0-65535之间")]
        [Required(ErrorMessage = "请输入发送邮件服务器端口号")]
        [Display(Name = "端口号")]
        [RegularExpression("[\\d]+", ErrorMessage = "端口号必须是数字")]
        public int Port
        {
            get { return port; }
            set { port = value; }
        }
		
		/// <summary>
		/// SSL is off by default, while credentials are required by default.
		/// </summary>
		private bool enableSsl = false;
        /// <summary>
        /// Smtp服务是否使用Ssl
        /// </summary>
        [Display(Name = "SMTP服务器是否启用SSL")]
        [Required]
        public bool EnableSsl
        {
            get { return enableSsl; }
            set { enableSsl = value; }
        }

        private bool requireCredential = true;
        /// <summary>
        /// Smtp服务器需要身份验证
        /// </summary>
        [Display(Name = "SMTP服务器是否需要身份验证")]
        [Required]
        public bool RequireCredential
        {
            get { return requireCredential; }
            set { requireCredential = value; }
        }

		/// <summary>
		/// Unlike the other switches it has no Required attribute. An unbound value keeps the
		/// default true.
		/// </summary>
		private bool forceAsMailFrom = true;

        /// <summary>
        /// 强制使用登录用户作为发件人
        /// </summary>
        [Display(Name = "强制登录用户作为发件人")]
        public bool ForceAsMailFrom
        {
            get { return forceAsMailFrom; }
            set { forceAsMailFrom = value; }
        }

        /// <summary>
        /// Defaults to 9999, and Range allows 0 up to Int32.MaxValue.
        /// </summary>
        private int dailyLimit = 9999;
        /// <summary>
        /// 该邮箱每日可以发送的邮件数
        /// </summary>
        [Description("该邮箱在一天以内被允许发送邮件的最大数")]
        [Required(ErrorMessage = "必须设置一个邮箱上限")]
        [Display(Name = "每日发送上限")]
        [Range(0, Int32.MaxValue, ErrorMessage = "请输入合适范围内的正整数")]
        public int DailyLimit
        {
            get { return dailyLimit; }
            set { dailyLimit = value; }
        }

		public Components.Email.EmailOutbox AsEmailOutbox()
		{
			Components.Email.EmailOutbox emailOutbox = null;
			// A positive Id loads the stored outbox, so its Id and other unmapped fields are kept.
			// Otherwise a fresh outbox is built.
			if (Id > 0)
			{
				var emailService = Brivivel.Environment.DIContainer.Resolve<Brivivel.Core.Components.Email.EmailService>();
				emailOutbox = emailService.GetOutbox(Id);
			}
			else
			{
				emailOutbox = new Brivivel.Core.Components.Email.EmailOutbox();
			}
			emailOutbox.Host = Host;
			emailOutbox.DailyLimit = DailyLimit;
			emailOutbox.EnableSsl = EnableSsl;
			emailOutbox.ForceAsMailFrom = ForceAsMailFrom;
			emailOutbox.Host = Host;
			// Password is overwritten with the bound value on edits too, so an edit form must post
			// the password again.
			emailOutbox.Password = Password;
			emailOutbox.Port = Port;
			emailOutbox.RequireCredential = RequireCredential;
			emailOutbox.EmailAddress = EmailAddress;
			emailOutbox.UserName = UserName;

			return emailOutbox;
		}
	}
}
