/*
 * Builds the mobile feed entry for a wiki article activity. GetActivityData loads the article by
 * the activity's source id, follows its knowledge-base link to the base, and combines the article
 * fields with author, time, favorite, support and comment data. GetSourceText turns the base into
 * a "from" label. The base also becomes the article's Tag, so an article outside any base has
 * neither a label nor a tag.
 */
using Brivivel.Core.Components.Activities;
using Brivivel.Core.Components.Users;
using Brivivel.Core;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.Favorites;
using Brivivel.Core.Components.Attitudes;
using Brivivel.Core.Components.Comments;
using Brivivel.Core.Components.Wikies;
using Brivivel.Search;
using Brivivel.KB.Extensions;
using Brivivel.Core.Components.Organizations;
using System.Collections.Generic;
using Brivivel.Core.TenantTypes;

namespace Brivivel.KB.Providers
{
    public class WikiActivityProvider : IActivityProvider
    {
        /// <summary>
        /// 机构服务
        /// </summary>
        public OrganizationService organizationService { get; set; }


        /// <summary>
        /// Gives the type name and tenant name when a base belongs to neither a user nor an
        /// organization.
        /// </summary>
        public TenantTypeService tenantTypeService { get; set; }
        /// <summary>
        /// 知识服务
        /// </summary>
        public KnowledgeService knowledgeService { get; set; }
        /// <summary>
        /// 态度服务
        /// </summary>
        public AttitudeService attitudeService { get; set; }
        /// <summary>
        /// 收藏服务
        /// </summary>
        public FavoriteService favoriteService { get; set; }
        /// <summary>
        /// 评论服务
        /// </summary>
        public CommentService commentService { get; set; }
        /// <summary>
        /// 用户服务
        /// </summary>
        public UserService userService { get; set; }
        /// <summary>
        /// Wiki服务
        /// </summary>
        public WikiService wikiService { get; set; }

        /// <summary>
        /// 组织类型编号
        /// </summary>
        public string TenantTypeId { get { return TenantTypeIds.Instance().Wiki(); } }
        /// <summary>
        /// 模板路径
        /// </summary>
        public string TemplatePath { get { return "~/Applications/" + RouteRegistration.Area + "/Scripts/AcitivityTemplate.js"; } }
        /// <summary>
        /// 获取动态数据
        /// </summary>
        /// <param name="activity"></param>
        /// <returns></returns>
        public KeyValuePair<long, object> GetActivityData(Activity activity)
        {
            // The wiki, its base link and the base are loaded in a chain; an article outside any
            // base is shown without a base label.
            var wiki = wikiService.Get(activity.SourceId);
            // A missing article gives a pair with the activity id and a null value instead of
            // throwing.
            if (wiki == null)
                return new KeyValuePair<long, object>(activity.Id, null);
            // The wiki id serves as the knowledge id for the base lookup, and the base is fetched
            // only when a link exists.
            var kbInfo = knowledgeService.GetKnowledgeInBaseByKnowledgeId(wiki.Id);
            var kb = kbInfo == null ? null : knowledgeService.GetKB(kbInfo.KBId);

            var currentUser = UserContext.CurrentUser;
            // Favorite and support use the signed-in user's id, while User uses activity.UserId,
            // so the same activity renders differently for each viewer. Comments are ordered by
            // comment count, highest first.
            var viewData = new
            {
                ActivityKey = activity.ActivityItemKey,
                AddTime = activity.LastModified.ToFriendlyDate(),
                User = MobileViewModelAdapter.GetUserViewModel(activity.UserId),
                favorite = MobileViewModelAdapter.GetFavoriteItemViewModel(currentUser.UserId, activity.SourceId, activity.SourceTenantTypeId, FavoriteItemKeys.Instance.WikiFavorite()),
                behavor = attitudeService.GetSupportData(currentUser.UserId, activity.SourceId, activity.SourceTenantTypeId, activity.UserId),
                Comments = MobileViewModelAdapter.GetCommentListModel(activity.SourceId, activity.SourceTenantTypeId, OrderBy.ByCommentNumDesc),
                ShareFrom = GetSourceText(kb),
                wiki = new
                {
                    WikiId = wiki.Id,
                    Title = wiki.Name,
                    Summary = wiki.Summary,
                    DetailURI = SiteUrls.Instance().MobileWikiDetailData(wiki.Id),
                    CommentURI = SiteUrls.Instance()._CreateComment(wiki.Id, TenantTypeIds.Instance().Wiki(), wiki.UserCreated),
                    DeleteURI = SiteUrls.Instance()._WikiDelete(wiki.Id),
                    Tag = kb == null ? null : new { TagId = kb.Id, TagName = kb.Name }
                }
            };
            return new KeyValuePair<long, object>(activity.Id, viewData);
        }

        /// <summary>
        /// No base, or a base owned by a user, gives an empty string. Organization bases show the
        /// organization name, or the fixed library label at depth zero. Other owners show the type
        /// name and tenant name.
        /// </summary>
        private string GetSourceText(KnowledgeBase kb)
        {
            var text = string.Empty;
            if (kb != null && kb.TenantTypeId != TenantTypeIds.Instance().User())
            {
                if (kb.TenantTypeId == TenantTypeIds.Instance().Organization())
                {
                    var org = organizationService.Get(kb.OwnerId);

                    // A base owned by a depth-zero organization gives 来自[文库]. One owned by a
                    // depth-1 unit named Sales gives 来自[Sales].
                    if (org.Depth == 0)
                    {
                        text = "来自[文库]";
                    }
                    else
                    {
                        text = string.Format("来自[{0}]", org.Name);
                    }
                }
                else
                {
                    var tenantTypeName = tenantTypeService.GetTenantTypeName(kb.TenantTypeId);
                    var tenantName = tenantTypeService.GetTenantName(kb.TenantTypeId, kb.OwnerId);
                    var tenantUrl = tenantTypeService.GetTenantUrl(kb.TenantTypeId, kb.OwnerId);
                    // An empty or null tenant name drops the label entirely rather than showing
                    // the type name alone.
                    if (!string.IsNullOrEmpty(tenantName))
                    {
                        text = string.Format("来自{0}[{1}]", tenantTypeName, tenantName);
                    }
                    else
                    {
                        text = string.Empty;
                    }
                }
            }
            return text;
        }
    }
}
