using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Brivivel.Schedule.Models
{
    /// <summary>
    /// 按用户和日期查询日程
    /// </summary>
    public delegate IEnumerable<ScheduleEntity> QueryUserSchedule(long userId, DateTime date);

    /// <summary>
    /// 重复类型
    /// </summary>
    public enum RepeatType
    {
        /// <summary>
        /// 每天
        /// </summary>
        [Display(Name = "每天")]
        Day,
        /// <summary>
        /// 每周
        /// </summary>
        [Display(Name = "每周")]
        Week,
        /// <summary>
        /// 每月
        /// </summary>
        [Display(Name = "每月")]
        Month,
        /// <summary>
        /// 每年
        /// </summary>
        [Display(Name = "每年")]
        Year
    }

    /// <summary>
    /// 重复结束类型
    /// </summary>
    public enum RepeatEndType
    {
        /// <summary>
        /// 永不
        /// </summary>
        [Display(Name = "永不")]
        Never,
        /// <summary>
        /// 按次数
        /// </summary>
        [Display(Name = "按次数")]
        ByCount,
        /// <summary>
        /// 按日期
        /// </summary>
        [Display(Name = "按日期")]
        ByDate
    }
}
