/*
 * Maps a row of the Microblog table, with an auto-increment Id and cache areas named by UserId and
 * OwnerId. It also adds extension helpers that turn a post into display data: related user and
 * post objects, counts, and text labels. Each helper resolves its service from DIContainer at call
 * time instead of holding one. GetSourceText falls back to GetShareRange for user-owned posts.
 * Both the Followers label and the favorite label read UserContext.CurrentUser.
 */
using Brivivel.Miscellaneous;
using System;
using Brivivel.Microblog.Extensions;
using Brivivel.Caching;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.Components.Counting;
using Brivivel.Core.Components.Favorites;
using Brivivel.Core.Components.Users;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;
using Brivivel.Microblog.Services;
using Brivivel.Environment;
using TenantTypeIdsExtensions = Brivivel.Microblog.Extensions.TenantTypeIdsExtensions;

namespace Brivivel.Microblog.Models
{
    [TableName("Microblog")]
    [PrimaryKey("Id", autoIncrement = true)]
    [CacheSetting(enabled: true, PropertyNamesOfArea = "UserId,OwnerId")]
    [Serializable]
    public class MicroblogEntity : IEntity
    {
        /// <summary>
        /// The setter is protected because the primary key is auto-increment, so the database
        /// supplies the value on insert.
        /// </summary>
        public long Id{get;protected set;}

        public long UserId{get;set;}

        public string Author { get; set; }

        public string TenantTypeId{get;set;}

        /// <summary>
        /// Read together with TenantTypeId: user-owned posts are counted by UserId, while other
        /// tenant types use OwnerId for the owning team.
        /// </summary>
        public long OwnerId{get;set;}

        public long OriginalId{get;set;}

        public long ForwardedId{get;set;}

        public string Body{get;set;}

        public int ForwardedCount{get;set;}

        public ClientType PostWay { get; set; }

        public ShareRange Range{get;set;}

        public DateTime DateCreated{get;set;}

        public string Attachment{get;set;}

        /// <summary>
        /// AtUser and NoticeUser are raw strings that the body processor parses into user ids. A
        /// non-empty NoticeUser marks the post as a notice, both in labels and in alert wording.
        /// </summary>
        public string AtUser { get; set; }

        public string NoticeUser { get; set; }

        /// <summary>
        /// This explicit interface member exposes Id as the entity key, and [Ignore] keeps it out
        /// of the column mapping.
        /// </summary>
        [Ignore]
        object IEntity.EntityId { get { return this.Id; } }
    }

    public static class MicroblogExtensions
    {
        public static Brivivel.Core.Components.Users.User User(this MicroblogEntity microblog)
        {
            UserService userService = DIContainer.Resolve<UserService>();
            // Returns whatever GetUser gives for UserId; nothing here handles a missing user.
            return userService.GetUser(microblog.UserId);
        }
        /// <summary>
        /// Helpers resolve their services from the container on every call, so each call can go to
        /// the database or cache.
        /// </summary>
        public static string GetResolvedBody(this MicroblogEntity microblog)
        {
            MicroblogService microblogService = DIContainer.Resolve<MicroblogService>();
            return microblogService.GetResolvedBody(microblog.Id);
        }

        public static int CommentCount(this MicroblogEntity microblog)
        {
            CountService countService = DIContainer.Resolve<CountService>();
            // Reads the stored counter kept under the comment tenant type, scoped to the post
            // tenant type and this post's id.
            return countService.Get(Brivivel.Core.Components.Comments.TenantTypeIdsExtensions.Comment(TenantTypeIds.Instance()),
                                         TenantTypeIdsExtensions.Microblog(TenantTypeIds.Instance()), microblog.Id);
        }

        public static string GetShareRange(this MicroblogEntity microblog)
        {
            string result = string.Empty;
            switch (microblog.Range)
            {
                case ShareRange.Followers:
                    // Reads UserContext.CurrentUser, so it needs a signed-in request.
                    if (microblog.UserId == UserContext.CurrentUser.UserId)
                    {
                        result = "关注我的人可见";
                    }
                    else
                    {
                        // For another author, the label is built from that user's ThirdPerson()
                        // text, so a null user here would throw.
                        var user = UserContext.GetUserByUserId(microblog.UserId);
                        result = "关注" + user.ThirdPerson() + "的人可见";
                    }
                    break;
                case ShareRange.AtUsers:
                    // With an AtUsers range, a non-empty NoticeUser shows that this is a notice,
                    // and the label changes to match.
                    if (string.IsNullOrEmpty(microblog.NoticeUser))
                    {
                        result = "仅@的人可见";
                    }
                    else
                    {
                        result = "仅通知的人可见";
                    }
                    break;
                case ShareRange.AllUsers:
                    result = "所有人可见";
                    break;
                // Any other range yields an empty string.
                default:
                    break;
            }
            return result;
        }

        public static string GetSourceText(this MicroblogEntity microblog)
        {
            // Posts not owned by a user show the team name as their source, and show nothing if
            // that name is empty; user posts show their visibility instead.
            if (microblog.TenantTypeId != Brivivel.Core.Components.Users.TenantTypeIdsExtensions.User(TenantTypeIds.Instance()))
            {
                var service = DIContainer.Resolve<TenantTypeService>();
                var tenantType = service.GetTenantTypeName(microblog.TenantTypeId);
                // Both names are fetched, but only an empty tenant name blanks the result; for
                // example, tenant name X gives 来自, the type name, a space, then X.
                var tenant = service.GetTenantName(microblog.TenantTypeId, microblog.OwnerId);
                var result = string.Empty;

                if (!string.IsNullOrEmpty(tenant))
                {
                    result = string.Format("来自{0} {1}", tenantType, tenant);
                }
                else
                {
                    result = string.Empty;
                }
                return result;
            }
            return microblog.GetShareRange();
        }

        public static string GetFavoriteText(this MicroblogEntity microblog)
        {
            var favoriteService = DIContainer.Resolve<FavoriteService>();
            // Checks whether the current user has favorited this post, and returns the opposite
            // action as the label.
            if (favoriteService.IsFavorited(UserContext.CurrentUser.UserId, microblog.Id,TenantTypeIdsExtensions.Microblog(TenantTypeIds.Instance())))
            {
                return "取消收藏";
            }
            return "收藏";
        }

        public static MicroblogEntity OriginalMicroblog(this MicroblogEntity microblog)
        {
            var microblogService = DIContainer.Resolve<MicroblogService>();
            // OriginalId comes before ForwardedId; when both are 0, the lookup uses id 0.
            var id = microblog.OriginalId > 0 ? microblog.OriginalId : microblog.ForwardedId;
            // Returns whatever Get yields for the chosen id, including the case where the id is 0.
            return microblogService.Get(id);
        }
    }
}
