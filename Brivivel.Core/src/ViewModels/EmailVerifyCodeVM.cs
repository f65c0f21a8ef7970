/*
 * Model for the email verification step. The entered code must be exactly six characters, all
 * digits, and the other fields are carried along without validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Brivivel.Core.ViewModels
{
	public class EmailVerifyCodeVM
	{
		public string UserName { get; set; }
		public string EmailAddress { get; set; }
		public string EmailHomeLink { get; set; }
		public string VCEncode { get; set; }

		/// <summary>
		/// 验证码
		/// </summary>
		[Display(Name="验证码")]
		[StringLength(6, MinimumLength = 6, ErrorMessage = "请输入六位验证码")]
		[RegularExpression("\\d+", ErrorMessage = "请输入正确的验证码")]
		[Required(ErrorMessage="请输入验证码")]
		public string VerifyCode { get; set; }
	}
}
