/*
 * Login form model holding a user name, a password and a remember flag. It has no validation
 * attributes, so empty fields reach whatever handles the post.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Brivivel.Core.ViewModels
{
    /// <summary>
    /// 用户登录VM
    /// </summary>
    public class LoginVM
    {
        /// <summary>
        /// 用户名
        /// </summary>
        [Display(Name="用户名")]
        public string UserName
        {
            get;
            set;
        }
        /// <summary>
        /// 密码
        /// </summary>
        [Display(Name="密码")]
        public string Password
        {
            get;
            set;
        }
        /// <summary>
        /// 密码保留
        /// </summary>
        [Display(Name="记住密码")]
        public bool RememberPassword
        {
            get;
            set;
        }
    }
}
