/*
 * Holds the profile fields a user can edit, with validation, and writes them back onto the stored
 * user. AsUser loads the current User by UserId and overwrites eleven of its fields with the form
 * values. Every other field, including UserName, keeps its loaded value. AsUser only assigns
 * properties, so the caller must save the returned entity.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Brivivel.Core.Components.Users;
using Brivivel.Environment;
using Brivivel.Mvc.Validation;

namespace Brivivel.Core.ViewModels
{
    /// <summary>用户基本信息模型</summary>
    public class UserProfileVM
    {
        /// <summary>用户Id</summary>
        public long UserId { get; set; }

        /// <summary>用户名</summary>
        [Display(Name = "用户名")]
        public string UserName { get; set; }

        /// <summary>邮箱地址</summary>
        [Display(Name = "Email")]
        [StringLength(64, MinimumLength = 6, ErrorMessage = "请输入正确的邮箱地址")]
        [EmailAddress(ErrorMessage = "请输入正确的邮箱地址")]
        public string Email { get; set; }

        /// <summary>真实姓名</summary>
        [Display(Name = "姓名")]
        [Required(ErrorMessage = "请输入真实姓名")]
        [StringLength(32, MinimumLength = 2, ErrorMessage = "允许输入2-32个字符")]
        [RegularExpression("^[\\w|\\u4e00-\\u9fa5]{1,64}$", ErrorMessage = "不允许使用的姓名")]
        public string TrueName { get; set; }

        /// <summary>昵称</summary>
        [Display(Name = "昵称")]
        [Required(ErrorMessage = "请输入昵称")]
        [StringLength(32, MinimumLength = 2, ErrorMessage = "允许输入2-32个字符")]
        [RegularExpression("^[\\w|\\u4e00-\\u9fa5|-]{1,64}$", ErrorMessage = "只能是字母、数字、汉字、下换线和-")]
        public string NickName { get; set; }

        /// <summary>性别</summary>
        [Display(Name = "性别")]
        [Required(ErrorMessage = "请选择性别")]
        public bool? Gender { get; set; }

        /// <summary>出生日期</summary>
        [Display(Name = "生日")]
        public DateTime? Birthday { get; set; }

        /// <summary>故乡</summary>
        [Display(Name = "家乡")]
        [StringLength(64, ErrorMessage = "不能超过64个字符")]
        public string Home { get; set; }

        /// <summary>学校</summary>
        [Display(Name = "学校")]
        [StringLength(64, ErrorMessage = "不能超过64个字符")]
        public string School { get; set; }

        /// <summary>分机号码</summary>
        [Display(Name = "分机号码")]
        [StringLength(8, MinimumLength = 3, ErrorMessage = "允许输入3-8个字符")]
        [RegularExpression("^[0-9|+|,|-]{1,64}$", ErrorMessage = "只能输入数字,+,-和，")]
        public string ExtNumber { get; set; }

        /// <summary>手机号码</summary>
        [Display(Name = "手机号码")]
        [IsMobileAttribute(ErrorMessage = "请填写正确的手机号码")]
        public string Mobile { get; set; }

        /// <summary>即时通讯</summary>
        [Display(Name = "QQ号码")]
        [StringLength(16, MinimumLength = 3, ErrorMessage = "允许输入3-16位数字")]
        [RegularExpression("\\d+", ErrorMessage = "只能输入数字")]
        public string QQ { get; set; }

        /// <summary>自我介绍</summary>
        [Display(Name = "自我介绍")]
        public string Introduction { get; set; }

        /// <summary>将视图模型更新为用户实体</summary>
        /// <returns>返回用户实体</returns>
        public User AsUser()
        {
            // UserId must be set before this call, because the form values are written onto
            // whichever user that Id loads.
            UserService service = DIContainer.Resolve<UserService>();
            // If GetUser returns null for this Id, the first assignment below throws a
            // NullReferenceException.
            var user = service.GetUser(this.UserId);

            // Every listed field is overwritten, even with null. For example, a form posted
            // without School clears the stored school.
            user.TrueName = TrueName;
            user.School = School;
            user.QQ = QQ;
            user.NickName = NickName;
            user.Mobile = Mobile;
            user.Introduction = Introduction;
            user.Home = Home;
            // Gender is Required on the form. A null value reaches this line only if validation
            // was skipped or ignored.
            user.Gender = Gender;
            user.ExtNumber = ExtNumber;
            // Neither attribute on Email is Required, so an empty Email passes validation and
            // replaces the stored address.
            user.Email = Email;
            user.Birthday = Birthday;
            // UserName is never copied, so a changed UserName on the form has no effect on the
            // returned user.
            return user;
        }
    }



}
