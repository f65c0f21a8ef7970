/*
 * Holds the values of a project form, with data annotations that give the Chinese labels, the
 * required checks and the length limits (a name of up to 64 characters, a description of up to
 * 1000). The fields ending in _UserId hold user ids chosen for the manager, the members and the
 * spectators, the same kinds of id lists that ProjectService.Create and UpdateForUserInteam take.
 * UserInChargeEntity holds the manager's user object, and Status takes the ProjectStatus values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Brivivel.Project.Models;
using Brivivel.Core.Components.Users;

namespace Brivivel.Project.ViewModels
{
    public class ProjectVM
    {
        public long Id { get; set; }

        [Display(Name = "项目名称"),
        StringLength(64, ErrorMessage = "不能超过64个字符"),
        Required(ErrorMessage = "必填")]
        public string Name { get; set; }

        [Display(Name = "项目Logo")]
        public long? Logo { get; set; }

        [Display(Name = "项目描述"),
        StringLength(1000, ErrorMessage = "不能超过1000个字符")]
        public string Description { get; set; }

        [Display(Name = "是否公开"),
        Required(ErrorMessage = "必填")]
        public bool IsPublic { get; set; }

        public ProjectStatus Status { get; set; }

        [Display(Name = "项目经理"),
        Required(ErrorMessage = "必填")]
        public long UserInCharge_UserId { get; set; }

        [Display(Name = "项目创建人")]
        public long UserCreated { get; set; }

        [Display(Name = "开始日期"),
        Required(ErrorMessage = "必填")]
        public DateTime DateStarted { get; set; }

        /// <summary>
        /// DateFinished may be null, unlike the required DateToFinish. ProjectService sets the
        /// entity's finish date only when a project is finished.
        /// </summary>
        [Display(Name = "完成日期")]
        public DateTime? DateFinished { get; set; }

        [Display(Name = "结束日期"),
        Required(ErrorMessage = "必填")]
        public DateTime DateToFinish { get; set; }

        [Display(Name = "项目成员"),
        Required(ErrorMessage = "必填")]
        public IEnumerable<long> MemberIds_UserId { get; set; }

        [Display(Name = "旁观成员")]
        public IEnumerable<long> Spectators_UserId { get; set; }

        public User UserInChargeEntity { get; set; }
    }
}
