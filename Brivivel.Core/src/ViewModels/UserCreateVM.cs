/*
 * Extends the shared user fields with what only account creation needs: login name, English name,
 * initial password, department and roles. While the form is filled in, UserName and NickName are
 * checked for duplicates through remote calls to OrganizationAdmin actions.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace Brivivel.Core.ViewModels
{
    public class UserCreateVM : UserBaseVM
    {
        public UserCreateVM()
        {
        }

        /// <summary>
        /// Remote validation runs only in the browser, so the save path must check the name again
        /// on the server.
        /// </summary>
        [Remote("ValidateUserName", "OrganizationAdmin", ErrorMessage = "该用户名已存在")]
        [Display(Name = "用户名")]
        [Required(ErrorMessage = "请填写用户名")]
        public string UserName { get; set; }

        /// <summary>
        /// The pattern allows only letters and whitespace. An empty value is rejected by Required,
        /// not by the pattern.
        /// </summary>
        [Required(ErrorMessage = "请输入英文名")]
        [RegularExpression("^[A-Za-z\\s]*$", ErrorMessage = "只能是字母")]
        [Display(Name = "英文名")]
        [Remote("ValidateCreateNickName", "OrganizationAdmin", ErrorMessage = "该英文名已存在")]
        public string NickName { get; set; }

        /// <summary>
        /// Only a maximum of 18 characters is enforced; there is no minimum length.
        /// </summary>
        [Required(ErrorMessage = "请输入密码")]
        [Display(Name = "密码")]
        [StringLength(18, ErrorMessage = "密码最多允许输入18个字符")]
        public string Password { get; set; }

        /// <summary>部门</summary>
        [Display(Name = "部门")]
        [Required(ErrorMessage = "请选择部门")]
        public long OrganizationId { get; set; }

        /// <summary>角色名</summary>
        [Display(Name = "角色")]
        public IEnumerable<string> RoleNames { get; set; }
        
    }
}
