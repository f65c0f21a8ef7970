using NHibernate.Mapping.Attributes;

namespace Brivivel.Schedule.Models
{
    /// <summary>
    /// 参与人
    /// </summary>
    [Class(0)]
    [Cache(1, Usage = CacheUsage.ReadWrite, Include = CacheInclude.All)]
    public class ScheduleMember
    {
        /// <summary>
        /// id
        /// </summary>
        [Id(0, Name = "Id")]
        [Generator(1, Class = "native")]
        public virtual long Id { get; set; }
        /// <summary>
        /// 用户id
        /// </summary>
        [Property]
        public virtual long UserId { get; set; }
        /// <summary>
        /// 日程id
        /// </summary>
        [Property]
        public virtual long ScheduleId { get; set; }

        /// <summary>
        /// 日程
        /// </summary>
        [ManyToOne(Column = "ScheduleId", Insert = false, Update = false)]
        public virtual ScheduleEntity Schedule { get; set; }
    }
}
