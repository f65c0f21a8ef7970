using System.ComponentModel.DataAnnotations;

namespace Brivivel.Core.Components.Reminder
{
    /// <summary>
    /// None is -1, so Day (0) is the enum's default value. An unset field reads as Day, not None.
    /// </summary>
    public enum ReminderPeriod
    {
        /// <summary>
        /// 永不
        /// </summary>
        [Display(Name = "永不")]
        None = -1,

        /// <summary>
        /// 每天
        /// </summary>
        [Display(Name = "每天")]
        Day = 0,

        /// <summary>
        /// 每周
        /// </summary>
        [Display(Name = "每周")]
        Week = 1,

        /// <summary>
        /// 每个月
        /// </summary>
        [Display(Name = "每月")]
        Month = 2,

        /// <summary>
        /// 每年
        /// </summary>
        [Display(Name = "每年")]
        Year = 3
    }
}
