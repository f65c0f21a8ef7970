using System;
using System.Collections.Generic;
using NHibernate.Mapping.Attributes;

namespace Brivivel.Schedule.Models
{
    /// <summary>
    /// 日程
    /// </summary>
    [Class(0, Table = "Schedule")]
    [Cache(1, Usage = CacheUsage.ReadWrite, Include = CacheInclude.All)]
    public class ScheduleEntity
    {
        /// <summary>
        /// Id
        /// </summary>
        [Id(0, Name = "Id")]
        [Generator(1, Class = "native")]
        public virtual long Id { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        [Property]
        public virtual string Name { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        [Property]
        public virtual DateTime DateTimeStart { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        [Property]
        public virtual DateTime DateTimeEnd { get; set; }

        /// <summary>
        /// 是否全天
        /// </summary>
        [Property]
        public virtual bool IsAllday { get; set; }

        /// <summary>
        /// 是否重复
        /// </summary>
        [Property]
        public virtual bool IsRepeat { get; set; }

        /// <summary>
        /// 重复类型
        /// </summary>
        [Property]
        public virtual RepeatType? RepeatType { get; set; }

        /// <summary>
        /// 重复间隔
        /// </summary>
        [Property]
        public virtual int? RepeatInterval { get; set; }

        /// <summary>
        /// 重复周期天（0代表所有天，1代表周一..）
        /// </summary>
        [Property]
        public virtual int? RepeatWeekDay { get; set; }

        /// <summary>
        /// 重复结束类型
        /// </summary>
        [Property]
        public virtual RepeatEndType? RepeatEndType { get; set; }

        /// <summary>
        /// 重复次数
        /// </summary>
        [Property]
        public virtual int? RepeatCount { get; set; }

        /// <summary>
        /// 重复截止到日期
        /// </summary>
        [Property]
        public virtual DateTime? RepeatUntilDate { get; set; }
 
        /// <summary>
        /// 地址
        /// </summary>
        [Property]
        public virtual string Address { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        [Property]
        public virtual string Description { get; set; }
        /// <summary>
        /// 是否私有
        /// </summary>
        [Property]
        public virtual bool IsPrivate { get; set; }
        /// <summary>
        /// 创建者
        /// </summary>
        [Property]
        public virtual long UserCreated { get; set; }
        /// <summary>
        /// 负责人
        /// </summary>
        [Property]
        public virtual long UserInCharge { get; set; }
        /// <summary>
        /// 附件
        /// </summary>
        [Property]
        public virtual string Attachment { get; set; }

        /// <summary>
        /// 参与人
        /// </summary>
        [Bag(0, Lazy = CollectionLazy.True, Inverse = true)]
        [Key(1, Column = "ScheduleId")]
        [OneToMany(2, ClassType = typeof(ScheduleMember))]
        public virtual IList<ScheduleMember> Members { get; set; }


        /// <summary>
        /// Shallow copy: value fields are duplicated, but the copy shares the same Members list
        /// instance, so adding or removing attendees on either object changes both. NHibernate does
        /// not track the copy as a new row; its Id is the same as the source's, so saving it
        /// targets the original record.
        /// </summary>
        public virtual ScheduleEntity Clone()
        {
            // MemberwiseClone returns object, hence the cast; virtual keeps the method overridable
            // by NHibernate proxies.
            return (ScheduleEntity)this.MemberwiseClone();
        }
    }
}
