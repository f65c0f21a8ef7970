/*
 * NHibernate-mapped vote stored in table "Vote" with a read-write cache. Deleting a vote cascades
 * to its options. Its helper methods resolve services from DIContainer at call time to build
 * display text, so they need the container to be set up.
 */
using Brivivel.Core.Components.Favorites;
using Brivivel.Core.Components.Users;
using Brivivel.Environment;
using Brivivel.Vote.Extensions;
using Brivivel.Vote.Services;
using NHibernate.Mapping.Attributes;
using System;
using System.Collections.Generic;
using TenantTypeIdsExtensions = Brivivel.Vote.Extensions.TenantTypeIdsExtensions;

namespace Brivivel.Vote.Models
{
    [Class(0, Table = "Vote")]
    [Cache(1, Usage = CacheUsage.ReadWrite, Include = CacheInclude.Lazy)]
    public class VoteEntity
    {
        /// <summary>
        /// The native generator assigns the id on insert. A value of 0 marks an entity that has not
        /// been saved yet.
        /// </summary>
        [Id(0, Name = "Id", UnsavedValue = "0")]
        [Generator(1, Class = "native")]
        public virtual long Id { get; protected set; }

        [Property]
        public virtual string Title { get; set; }

        [Property]
        public virtual string TenantTypeId { get; set; }

        [Property]
        public virtual long OwnerId { get; set; }

        [Property]
        public virtual long UserId { get; set; }

        [Property]
        public virtual int Count { get; set; }

        [Property]
        public virtual DateTime DateExpired { get; set; }

        [Property]
        public virtual DateTime DateCreated { get; set; }

        [Property]
        public virtual bool IsAnonymous { get; set; }

        [Property]
        public virtual ResultVisible ResultVisible { get; set; }

        /// <summary>
        /// An empty value means everyone may see the vote. A non-empty value holds the
        /// mention/notice list that AtUserBodyProcessor parses into user and organization ids.
        /// </summary>
        [Property]
        public virtual string VoteVisible { get; set; }

        [Property]
        public virtual string Description { get; set; }
        [Property]
        public virtual string Attachment { get; set; }
        /// <summary>
        /// The bag is inverse, so the link is written through VoteOption.VoteId, not from this
        /// side. Deleting a vote deletes its options.
        /// </summary>
        [Bag(0, Inverse = true, Cascade = "delete")]
        [Key(1, Column = "VoteId")]
        [OneToMany(2, ClassType = typeof(VoteOption))]
        public virtual IList<VoteOption> Options { get; set; }
        public virtual string GetResolveBody()
        {
            var service = DIContainer.Resolve<VoteService>();
            return service.GetResolvedBody(Id);
        }
        /// <summary>
        /// Reads UserContext.CurrentUser without a check, so it needs a signed-in request context.
        /// It returns "取消收藏" (unfavorite) when the current user has already favorited the vote,
        /// otherwise "收藏" (favorite).
        /// </summary>
        public virtual string GetFavoriteText()
        {
            var service = DIContainer.Resolve<Brivivel.Core.Components.Favorites.FavoriteService>();
            var isFavorite = service.IsFavorited(UserContext.CurrentUser.UserId, Id, TenantTypeIdsExtensions.Vote(Brivivel.Core.TenantTypes.TenantTypeIds.Instance()));
            return isFavorite ? "取消收藏" : "收藏";
        }
        /// <summary>
        /// Keys only on whether VoteVisible is empty: "仅通知的人可见" (notified people only) versus
        /// "所有人可见" (everyone).
        /// </summary>
        public virtual string GetVisibleText()
        {
            return !String.IsNullOrEmpty(VoteVisible) ? "仅通知的人可见" : "所有人可见";
        }
    }
}
