/*
 * Carries the user fields that the create and edit forms share, each with the validation it must
 * pass. The constructor that takes a User copies five of them. Model binding uses the
 * parameterless constructor, which leaves every field empty.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Brivivel.Core.Components.Users;
using Brivivel.Mvc.Validation;

namespace Brivivel.Core.ViewModels
{
    /// <summary>用户基础模型</summary>
    public class UserBaseVM
    {
        /// <summary>构造方法</summary>
        public UserBaseVM() { }

        /// <summary>构造方法</summary>
        /// <param name="user">用户</param>
        public UserBaseVM(User user)
        {
            // PositionId is not copied, so a form built from a user starts with no position
            // selected unless the caller sets it.
            Email = user.Email;
            // TrueName is copied unchecked. On post-back it must be 2 to 32 Chinese characters, so
            // a stored name written in Latin letters, such as "Li Lei", fails validation.
            TrueName = user.TrueName;
            Mobile = user.Mobile;
            // ExtNumber must later be 3 to 8 characters, drawn only from digits and the separators
            // the pattern allows.
            ExtNumber = user.ExtNumber;
            JoinDate = user.JoinDate;
        }

        /// <summary>Email</summary>
        [EmailAddress(ErrorMessage = "请输入正确的邮箱地址")]
        [Display(Name = "邮箱")]
        public string Email { get; set; }

        /// <summary>姓名</summary>
        [StringLength(32, MinimumLength = 2, ErrorMessage = "允许输入2-32个字符")]
        [Required(ErrorMessage = "请输入中文名")]
        [RegularExpression("^[\\u4e00-\\u9fa5]{1,64}$", ErrorMessage = "不允许使用的中文名")]
        [Display(Name = "中文名")]
        public string TrueName { get; set; }

        /// <summary>手机号码</summary>
        [IsMobileAttribute(ErrorMessage = "请填写正确的手机号码")]
        [Display(Name = "手机号码")]
        public string Mobile { get; set; }

        /// <summary>职位Id</summary>
        [Display(Name = "职位")]
        public long? PositionId { get; set; }

        /// <summary>入职时间</summary>
        [Display(Name = "入职时间")]
        public DateTime? JoinDate { get; set; }

        /// <summary>分机号码</summary>
        [Display(Name = "分机号码")]
        [StringLength(8, MinimumLength = 3, ErrorMessage = "允许输入3-8个字符")]
        [RegularExpression("^[0-9|+|,|-]{1,64}$", ErrorMessage = "只能输入数字,+,-和,")]
        public string ExtNumber { get; set; }
    }
}
