/*
 * One selectable choice of a vote. It is linked by VoteId, holds its own Count, and owns the
 * VoteResult rows that are deleted with it.
 */
using NHibernate.Mapping.Attributes;
using System;
using System.Collections.Generic;
using Brivivel.Vote.Services;
using Brivivel.Environment;

namespace Brivivel.Vote.Models
{
    [Class(0)]
    [Cache(1, Usage = CacheUsage.ReadWrite, Include = CacheInclude.Lazy)]
    public class VoteOption
    {
        [Id(0, Name = "Id", UnsavedValue = "0")]
        [Generator(1, Class = "native")]
        public virtual long Id { get; protected set; }
        [Property]
        public virtual long VoteId { get; set; }
        [Property]
        public virtual string Item { get; set; }
        [Property]
        public virtual int Count { get; set; }
        /// <summary>
        /// Mapped with Insert and Update off over the same column as VoteId. Setting only this
        /// reference does not change the stored link; VoteId must be set.
        /// </summary>
        [ManyToOne(Column = "VoteId", Insert = false, Update = false, ClassType = typeof(VoteEntity))]
        public virtual VoteEntity Vote { get; set; }
        /// <summary>
        /// Inverse bag keyed on OptionId, with cascade delete to the results.
        /// </summary>
        [Key(1, Column = "OptionId")]
        [Bag(0, Inverse = true, Cascade = "delete")]
        [OneToMany(2, ClassType = typeof(VoteResult))]
        public virtual IList<VoteResult> VoteResults { get; set; }
    }
}
