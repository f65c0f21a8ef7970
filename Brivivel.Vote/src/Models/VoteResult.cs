/*
 * Records one user's pick of an option, with its time. OptionId is the stored link, and VoteOption
 * is a read-only reference over the same column.
 */
using NHibernate.Mapping.Attributes;
using System;

namespace Brivivel.Vote.Models
{
    [Class(0)]
    [Cache(1, Usage = CacheUsage.ReadWrite, Include = CacheInclude.Lazy)]
    public class VoteResult
    {
        [Generator(1, Class = "native")]
        [Id(0, Name = "Id", UnsavedValue = "0")]
        public virtual long Id { get; protected set; }

        [Property]
        public virtual long UserId { get; set; }
        [Property]
        public virtual long OptionId { get; set; }

        [Property]
        public virtual DateTime DateCreated { get; set; }

        [ManyToOne(Column = "OptionId", Insert = false, Update = false, ClassType = typeof(VoteOption))]
        public virtual VoteOption VoteOption { get; set; }
    }
}
