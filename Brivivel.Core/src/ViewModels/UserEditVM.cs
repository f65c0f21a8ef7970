/*
 * Edit form model for an existing user, adding account fields to the shared ones. The userId
 * property carries the edited user's Id, and AdditionalFields sends it with each remote duplicate
 * check on UserName and NickName.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using Brivivel.Core.Components.Users;


namespace Brivivel.Core.ViewModels
{
    /// <summary>用户编辑模型</summary>
    public class UserEditVM : UserBaseVM
    {
        /// <summary>
        /// Model binding uses this constructor, creating the object before filling it from the
        /// form.
        /// </summary>
        public UserEditVM()
        {

        }
        /// <summary>构造方法</summary>
        /// <param name="user">用户</param>
        public UserEditVM(User user)
            : base(user)
        {
            // Password, PositionName, OrganizationId, RoleNames and the inherited PositionId are
            // not set here, so the caller must fill them if the form shows them.
            UserName = user.UserName;
            // The lowercase name userId must match the AdditionalFields value in the remote checks
            // below; renaming the property stops it from being sent with those checks.
            userId = user.UserId;
            NickName = user.NickName;
        }


        /// <summary>用户编号</summary>
        [Display(Name = "选择用户")]
        public long userId { get; set; }

        /// <summary>用户名</summary>
        [Required(ErrorMessage="请填写用户名")]
        [Remote("ValidateEditUserName", "Home", AdditionalFields = "userId", ErrorMessage = "该用户名已存在")]
        [Display(Name = "用户名")]
        public string UserName { get; set; }

        /// <summary>昵称</summary>
        [Display(Name = "英文名")]
        [Required(ErrorMessage="请输入英文名")]
        [RegularExpression("^[A-Za-z\\s]+$", ErrorMessage = "只能是字母")]
        [Remote("ValidateNickName", "Home", AdditionalFields = "userId", ErrorMessage = "该英文名已存在")]
        public string NickName { get; set; }

        /// <summary>密码</summary>
        [Display(Name = "密码")]
        public string Password { get; set; }

        /// <summary>职位名称</summary>
        public string PositionName { get; set; }

        /// <summary>部门编号</summary>
        public long OrganizationId { get; set; }

        /// <summary>角色名</summary>
        [Display(Name = "角色")]
        public IEnumerable<string> RoleNames { get; set; }


        /// <summary>
        /// Neither constructor sets this value, so it is null unless model binding supplies it.
        /// </summary>
        public long? takeOverUserId_UserId { get; set; }
    }
}
