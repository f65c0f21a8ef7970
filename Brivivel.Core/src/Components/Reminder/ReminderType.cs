using System.ComponentModel.DataAnnotations;

namespace Brivivel.Core.Components.Reminder
{
    /// <summary>
    /// Each value is a lead time in minutes before the event, for example OneDayAgo is 24 * 60 =
    /// 1440 and OneWeekAgo is 7 * 24 * 60 = 10080. None is -1, so the default value 0 is RealTime.
    /// </summary>
    public enum ReminderType
    {
        /// <summary>
        /// 无
        /// </summary>
        [Display(Name = "无")]
        None = -1,

        /// <summary>
        /// 事件发生时
        /// </summary>
        [Display(Name = "事件发生时")]
        RealTime = 0,

        /// <summary>
        /// 5分钟前
        /// </summary>
        [Display(Name = "5分钟前")]
        FiveMinutesAgo = 5,

        /// <summary>
        /// 15分钟前
        /// </summary>
        [Display(Name = "15分钟前")]
        FifteenMinutesAgo = 15,

        /// <summary>
        /// 30分钟前
        /// </summary>
        [Display(Name = "30分钟前")]
        ThirtyMinutesAgo = 30,

        /// <summary>
        /// 1小时前
        /// </summary>
        [Display(Name = "1小时前")]
        OneHourAgo = 60,

        /// <summary>
        /// 2小时前
        /// </summary>
        [Display(Name = "2小时前")]
        TwoHoursAgo = 120,

        /// <summary>
        /// 1天前
        /// </summary>
        [Display(Name = "1天前")]
        OneDayAgo = 24 * 60,

        /// <summary>
        /// 2天前
        /// </summary>
        [Display(Name = "2天前")]
        TwoDaysAgo = 48 * 60,

        /// <summary>
        /// 1周前
        /// </summary>
        [Display(Name = "1周前")]
        OneWeekAgo = 7 * 24 * 60
    }
}
