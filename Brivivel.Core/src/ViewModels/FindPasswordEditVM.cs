/*
 * Password-recovery form that asks for a user name and the account's email. Both are required, and
 * the email is checked for address format.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Brivivel.Core.ViewModels
{
    public class FindPasswordEditVM
    {
        /// <summary>
        /// 用户名
        /// </summary>
        [Required(ErrorMessage = "请输入用户名")]
        [Display(Name="用户名")]
        public string UserName
        {
            get;
            set;
        }
        /// <summary>
        /// 待找回账户邮箱
        /// </summary>
        [Display(Name="邮箱")]
        [EmailAddress(ErrorMessage = "请输入正确的邮箱地址")]
        [Required(ErrorMessage = "请输入邮箱")]
        public string AccountEmail
        {
            get;
            set;
        }
    }
}
