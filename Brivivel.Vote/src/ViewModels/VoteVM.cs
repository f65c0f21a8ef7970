/*
 * Form model for creating a vote, with validation attributes on the title, deadline and options.
 * AsVote copies only the vote's own fields into a new VoteEntity. The option texts, the media and
 * attachment id arrays and the two visibility arrays are not copied, so saving them is left to the
 * caller.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using Brivivel.Vote.Models;
using Brivivel.Core.Components.Users;

namespace Brivivel.Vote.ViewModels
{
    public class VoteVM
    {
        public long Id
        {
            get;
            // Id has a protected setter and AsVote does not read it, so a new entity never takes
            // its id from this model.
            protected set;
        }

        [Display(Name = "创建标题")]
        [Required(ErrorMessage="请输入标题")]
        public string Title
        {
            get;
            set;
        }

        public string TenantTypeId
        {
            get;
            set;
        }

        public long OwnerId
        {
            get;
            set;
        }

        /// <summary>
        /// Copied unchanged to the entity; no range is enforced here.
        /// </summary>
        [Display(Name = "单选多选")]
        public int Count
        {
            get;
            set;
        }

        [Display(Name = "截止时间")]
        [Required(ErrorMessage="请选择截止时间")]
        public DateTime DateExpired
        {
            get;
            set;
        }

        [Display(Name = "匿名投票")]
        public bool IsAnonymous
        {
            get;
            set;
        }

        [Display(Name = "投票结果")]
        public ResultVisible ResultVisible
        {
            get;
            set;
        }

        public long[] UserId_Visible
        {
            get;
            set;
        }

        public long[] Organization_Visible
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public long[] ImageIds
        {
            get;
            set;
        }

        public long[] VideoIds
        {
            get;
            set;
        }

        public long[] MusicIds
        {
            get;
            set;
        }

        public long[] AttachmentIds
        {
            get;
            set;
        }
        [Required(ErrorMessage="请输入投票选项")]
        [Display(Name = "投票选项")]
        public string[] VoteOption
        {
            get;
            set;
        }
        /// <summary>
        /// The creator is read from UserContext.CurrentUser rather than from the form, so this
        /// needs a current user at call time.
        /// </summary>
        public VoteEntity AsVote()
        {
            // DateExpired is converted with ToUniversalTime. A value of Unspecified or Local kind
            // is treated as server-local time, so 18:00 on a UTC+8 server becomes 10:00 UTC, while
            // a value already in UTC is kept as is. DateCreated is set to the current UTC time.
            return new VoteEntity
            {
                
                Title = this.Title,
                TenantTypeId = this.TenantTypeId,
                OwnerId = this.OwnerId,
                UserId = UserContext.CurrentUser.UserId,
                Count = this.Count,
                DateExpired = this.DateExpired.ToUniversalTime(),
                DateCreated = DateTime.UtcNow,
                IsAnonymous = this.IsAnonymous,
                ResultVisible = this.ResultVisible,
                Description = this.Description
            };


        }

    }
}
