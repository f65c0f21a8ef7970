using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace Brivivel.Core.ViewModels
{
    /// <summary>角色模型</summary>
    public class RoleVM
    {
        /// <summary>角色标识</summary>
        [Required(ErrorMessage = "必填")]
        [StringLength(32, MinimumLength = 2, ErrorMessage = "至少输入2个字符，最多允许输入32个字符")]
        [RemoteAttribute("ValidateRoleName", "OrganizationAdmin", ErrorMessage = "该角色标识已存在")]
        [RegularExpression("^[A-Za-z]{1,64}$", ErrorMessage = "只能是英文")]
        [Display(Name="角色标识")]
        public string RoleName { get; set; }

        /// <summary>角色名</summary>
        [Required(ErrorMessage = "必填")]
        [RegularExpression("^[A-Za-z|\\u4e00-\\u9fa5]{1,64}$", ErrorMessage = "只能是中文或英文")]
        [StringLength(64, MinimumLength = 2, ErrorMessage = "至少输入2个字符，最多允许输入64个字符")]
        [Display(Name="角色名")]
        public string DisplayName { get; set; }
    }
}
