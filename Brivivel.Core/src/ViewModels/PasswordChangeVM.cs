using System.ComponentModel.DataAnnotations;

namespace Brivivel.Core.ViewModels
{
    /// <summary>密码修改模型</summary>
    public class PasswordChangeVM
    {
        /// <summary>用户Id</summary>
        public long UserId { get; set; }

        /// <summary>原密码</summary>
        [Required(ErrorMessage = "请输入原密码")]
        [Display(Name = "原密码")]
        public string OldPassword { get; set; }

        /// <summary>密码</summary>
        [StringLength(18, ErrorMessage = "密码最多允许输入18个字符")]
        [Required(ErrorMessage = "请输入新密码")]
        [Display(Name = "新密码")]
        public string Password { get; set; }

        /// <summary>用户名</summary>
        [Display(Name = "用户名")]
        public string UserName { get; set; }

        /// <summary>重复密码</summary>
        [Required(ErrorMessage = "请输入确认密码")]
        [Compare("Password", ErrorMessage = "确认密码与新密码不同")]
        [Display(Name = "确认密码")]
        public string ComparePassword { get; set; }
    }
}
