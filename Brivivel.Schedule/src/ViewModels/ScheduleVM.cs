/*
 * Carries schedule form fields between views and the controller. Required and DisplayName
 * attributes drive validation messages and labels. Repeat settings are nullable so a non-repeating
 * schedule can leave them unset.
 */
using Brivivel.Schedule.Models;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Brivivel.Schedule.ViewModels
{
    /// <summary>
    /// 日程ViewMermodel
    /// </summary>
    public class ScheduleVM
    {
        #region 构造函数
        public ScheduleVM()
        {
            // Gives a new form a one-hour slot starting now. When MVC binds a post, these defaults
            // are replaced by any posted values.
            this.DateTimeStart = DateTime.Now;
            this.DateTimeEnd = DateTime.Now.AddHours(1);
        }
        #endregion

        public long Id { get; set; }

        [DisplayName("日程名称"), Required(ErrorMessage = "必填")]
        public string Name { get; set; }

        [Required(ErrorMessage = "必填"), DisplayName("开始日期")]
        public DateTime DateTimeStart { get; set; }

        [Required(ErrorMessage = "必填"), DisplayName("结束日期")]
        public DateTime DateTimeEnd { get; set; }

        public Boolean? IsAllday { get; set; }

        public Boolean? IsRepeat { get; set; }
        public RepeatType? RepeatType { get; set; }

        public int? RepeatInterval { get; set; }

        public int? RepeatWeekDay { get; set; }

        [DisplayName("结束")]
        public RepeatEndType? RepeatEndType { get; set; }

        public int? RepeatCount { get; set; }

        public DateTime? RepeatUntilDate { get; set; }

        [DisplayName("日程地址")]
        public string Address { get; set; }

        [DisplayName("日程描述")]
        public string Description { get; set; }

        public Boolean? IsPrivate { get; set; }

        public long? UserCreated { get; set; }

        /// <summary>
        /// A non-nullable long, so it stays 0 when no value is posted, unlike the nullable
        /// UserCreated.
        /// </summary>
        public long UserInCharge_UserId { get; set; }
    }
}
