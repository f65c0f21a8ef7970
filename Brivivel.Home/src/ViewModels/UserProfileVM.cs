/*
 * Holds the profile edit form and its validation rules. AsUser turns a posted form back into a
 * User: it reloads the stored record by UserId and overwrites only the editable fields.
 * EditUserProfile then saves that result.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Brivivel.Core.Components.Users;
using Brivivel.Environment;
using Brivivel.Mvc.Validation;

namespace Brivivel.Home.ViewModels
{
    public class UserProfileVM
    {
        public long UserId { get; set; }

        [Display(Name = "用户名")]
        public string UserName { get; set; }

        [EmailAddress(ErrorMessage = "请输入正确的邮箱地址")]
        [Display(Name = "Email")]
        [StringLength(64, MinimumLength = 6, ErrorMessage = "请输入正确的邮箱地址")]
        public string Email { get; set; }

        /// <summary>
        /// The regex allows word characters and the given CJK range up to 64 characters, but
        /// StringLength narrows the length to 2–32.
        /// </summary>
        [RegularExpression("^[\\w|\\u4e00-\\u9fa5]{1,64}$", ErrorMessage = "不允许使用的姓名")]
        [Required(ErrorMessage = "请输入真实姓名")]
        [Display(Name = "姓名")]
        [StringLength(32, MinimumLength = 2, ErrorMessage = "允许输入2-32个字符")]
        public string TrueName { get; set; }

        [Display(Name = "昵称")]
        public string NickName { get; set; }

        /// <summary>
        /// Because the type is nullable, Required forces a choice: a null value fails.
        /// </summary>
        [Required(ErrorMessage = "请选择性别")]
        [Display(Name = "性别")]
        public bool? Gender { get; set; }

        [Display(Name = "生日")]
        public DateTime? Birthday { get; set; }

        [StringLength(64, ErrorMessage = "不能超过64个字符")]
        [Display(Name = "家乡")]
        public string Home { get; set; }

        [StringLength(64, ErrorMessage = "不能超过64个字符")]
        [Display(Name = "学校")]
        public string School { get; set; }

        [StringLength(8, MinimumLength = 3, ErrorMessage = "允许输入3-8个字符")]
        [RegularExpression("^[0-9|+|,|-]{1,64}$", ErrorMessage = "只能输入数字,+,-和，")]
        [Display(Name = "分机号码")]
        public string ExtNumber { get; set; }

        [Display(Name = "手机号码")]
        [IsMobile(ErrorMessage="请填写正确的手机号码")]
        public string Mobile { get; set; }

        /// <summary>
        /// RegularExpressionAttribute must match the whole value, so "123" passes while "12a"
        /// fails.
        /// </summary>
        [RegularExpression("\\d+", ErrorMessage = "只能输入数字")]
        [Display(Name = "QQ号码")]
        [StringLength(16,MinimumLength = 3,ErrorMessage = "允许输入3-16位数字")]
        public string QQ { get; set; }

        [Display(Name = "自我介绍")]
        public string Introduction { get; set; }

        /// <summary>
        /// Resolves UserService from the container and loads the stored user, so fields not copied
        /// here keep their saved values.
        /// </summary>
        public User AsUser()
        {
            var userService = DIContainer.Resolve<UserService>();
            var user = userService.GetUser(UserId);
            user.TrueName = TrueName;
            user.School = School;
            user.QQ = QQ;
            user.NickName = NickName;
            user.Mobile = Mobile;
            user.Introduction = Introduction;
            user.Home = Home;
            user.Gender = Gender;
            user.ExtNumber = ExtNumber;
            user.Email = Email;
            user.Birthday = Birthday;
            return user;
        }
    }
}
