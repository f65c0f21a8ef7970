/*
 * Holds the create-task form: data annotations set the validation rules, and AsModel copies the
 * fields into a new TaskEntity. Name is required and at most 128 characters, and Description is at
 * most 1000. UserIncharge_UserId must lie in 1..long.MaxValue, so the default 0 fails with the
 * "please select a person in charge" message. Dates are converted to UTC on the way into the
 * entity.
 */
using Brivivel.Core.Components.Reminder;
using Brivivel.Task.Models;
using Brivivel.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Brivivel.Task.ViewModels
{
    /// <summary>
    /// 创建任务
    /// </summary>
    public class TaskVM
    {
        /// <summary>
        /// 任务名称
        /// </summary>
        [Required(ErrorMessage = "请填入任务名称")]
        [Display(Name = "名称")]
        [StringLength(128, ErrorMessage = "任务名称最多填入128个字符")]
        public string Name { get; set; }

        /// <summary>
        /// 任务描述
        /// </summary>
        [StringLength(1000, ErrorMessage = "任务描述最多填入1000个字符")]
        [Display(Name = "描述")]
        public string Description { get; set; }

        /// <summary>
        /// 工作安排所有者的Id
        /// </summary>
        public long OwnerId { get; set; }

        /// <summary>
        /// 工作安排所有者的类型
        /// </summary>
        public string TenantTypeId { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        [Display(Name = "开始时间")]
        public DateTime DateToStart { get; set; }

        /// <summary>
        /// 截至时间
        /// </summary>
        [Display(Name = "截至时间")]
        public DateTime? DateToFinish { get; set; }

        /// <summary>
        /// 工时
        /// </summary>
        [Display(Name = "工时")]
        [RegularExpression(@"\d+\.?\d*", ErrorMessage = "请填入正确格式的工时")]
        public float? WorkingHours { get; set; }

        /// <summary>
        /// 负责人
        /// </summary>
        [Range(1, long.MaxValue, ErrorMessage = "请选择任务负责人")]
        [Display(Name = "负责人")]
        public long UserIncharge_UserId { get; set; }

        /// <summary>
        /// 负责人的名字
        /// </summary>
        public string UserIncharge_TrueName { get; set; }
        /// <summary>
        /// 参与人列表
        /// </summary>
        [Display(Name = "参与人")]
        public IEnumerable<long> PartnerIds_UserId { get; set; }

        /// <summary>
        /// 旁观者列表
        /// </summary>
        [Display(Name = "旁观者")]
        public IEnumerable<long> ViewerIds_UserId { get; set; }

        /// <summary>
        /// 提醒方式
        /// </summary>
        [Display(Name = "设置提醒")]
        public ReminderType ReminderType { get; set; }
        /// <summary>
        /// Copies only Name, Description, UserIncharge_UserId, both dates, WorkingHours, OwnerId
        /// and TenantTypeId. UserIncharge_TrueName, PartnerIds_UserId, ViewerIds_UserId and
        /// ReminderType are not set on the returned entity.
        /// </summary>
        public TaskEntity AsModel()
        {
            // ToUniversalTime treats a Local or Unspecified DateTime as local time and leaves a
            // Utc one unchanged. For example, on a UTC+8 server a DateToStart of 09:00 becomes
            // 01:00 UTC. A null DateToFinish stays null. Name is passed through
            // HtmlUtility.TrimHtml with Int32.MaxValue as its limit.
            TaskEntity task = new TaskEntity
            {
                Name = HtmlUtility.TrimHtml(Name, Int32.MaxValue),
                Description = Description,
                UserIncharge = UserIncharge_UserId,
                DateToFinish = DateToFinish.HasValue ? (DateTime?)DateToFinish.Value.ToUniversalTime() : DateToFinish,
                WorkingHours = WorkingHours,
                OwnerId = OwnerId,
                TenantTypeId = TenantTypeId,
                DateToStart = DateToStart.ToUniversalTime()
            };
            return task;
        }
    }
}
