using System.ComponentModel.DataAnnotations;

namespace Brivivel.Core.ViewModels
{
    /// <summary>密码重置模型</summary>
    public class ResetPasswordEditVM
    {
        /// <summary>用户名</summary>
        [Display(Name = "用户名")]
        public string UserName { get; set; }

        /// <summary>密码</summary>
        [StringLength(18, ErrorMessage = "密码最多允许输入18个字符")]
        [Required(ErrorMessage = "请输入新密码")]
        [Display(Name = "新密码")]
        [System.ComponentModel.DataAnnotations.DataType(DataType.Password)]
        public string Password { get; set; }

        /// <summary>重复密码</summary>
        [Compare("Password", ErrorMessage = "两次密码输入不一致")]
        [Display(Name = "确认新密码")]
        [System.ComponentModel.DataAnnotations.DataType(DataType.Password)]
        public string ComparePassword { get; set; }

        /// <summary>Token</summary>
        public string Token { get; set; }

    }
}
