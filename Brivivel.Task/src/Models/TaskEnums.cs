using Brivivel.Core.Components.Reminder;
using Brivivel.Core.Components.Users;
using Brivivel.Task.Extensions;
using Brivivel.Core.TenantTypes;
using System;
using Brivivel.Core;
using NHibernate.Mapping.Attributes;
using System.ComponentModel.DataAnnotations;

namespace Brivivel.Task.Models
{
    /// <summary>
    /// 任务的状态
    /// </summary>
    public enum TaskStatus
    {
        /// <summary>
        /// 已超期
        /// </summary>
        [Display(Name = "已超期")]
        Overdue = 01,
        /// <summary>
        /// 进行中
        /// </summary>
        [Display(Name = "进行中")]
        Started = 02,
        /// <summary>
        /// 待确认
        /// </summary>
        [Display(Name = "待确认")]
        Pending = 03,
        /// <summary>
        /// 未启动
        /// </summary>
        [Display(Name = "未启动")]
        UnStarted = 04,
        /// <summary>
        /// 已完成
        /// </summary>
        [Display(Name = "已完成")]
        Finished = 05
    }

    /// <summary>
    /// 角色在任务中的角色
    /// </summary>
    [Flags]
    public enum RoleInTask
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 创建者
        /// </summary>
        Creater = 01,
        /// <summary>
        /// 负责人
        /// </summary>
        Manager = 02,
        /// <summary>
        /// 参与者
        /// </summary>
        Partner = 04,
        /// <summary>
        /// 旁观者
        /// </summary>
        Viewer = 08
    }
}
