/*
 * Carries the password-change form. The old password, new password and confirmation are required,
 * the new password is at most 18 characters, and Compare requires the confirmation to equal
 * Password. The GET action fills UserId and UserName.
 */
using System.ComponentModel.DataAnnotations;

namespace Brivivel.Home.ViewModels
{
    public class PasswordChangeVM
    {
        public long UserId { get; set; }

        [Required(ErrorMessage = "请输入原密码")]
        [Display(Name = "原密码")]
        public string OldPassword { get; set; }

        [Required(ErrorMessage = "请输入新密码")]
        [StringLength(18, ErrorMessage = "密码最多允许输入18个字符")]
        [Display(Name = "新密码")]
        public string Password { get; set; }

        [Display(Name = "用户名")]
        public string UserName { get; set; }

        [Display(Name = "确认密码")]
        [Required(ErrorMessage = "请输入确认密码")]
        [Compare("Password", ErrorMessage = "确认密码与新密码不同")]
        public string ComparePassword { get; set; }

    }
}
