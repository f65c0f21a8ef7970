/*
 * Builds the mobile feed entry for an attachment activity. It combines the attachment named by the
 * activity's source id, the knowledge base it is linked to if any, and the per-user favorite,
 * support and comment data. GetSourceText turns that base into a short "from" label based on who
 * owns it, and the same base also fills the attachment's Tag. The feed renders these entries
 * through the area's script template given by TemplatePath.
 */
using System.Collections.Generic;
using Brivivel.Core.Components.Activities;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.TenantTypes;
using Brivivel.Core;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.Favorites;
using Brivivel.Core.Components.Attitudes;
using Brivivel.Core.Components.Comments;
using Brivivel.Core.Components.Users;
using Brivivel.Search;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Tags;
using System.Web;
using Brivivel.Core.Components.Teams;

namespace Brivivel.KB.Providers
{
    public class AttachmentActivityProvider : IActivityProvider
    {
        /// <summary>
        /// 机构服务
        /// </summary>
        public OrganizationService organizationService { get; set; }
        /// <summary>
        /// 附件服务
        /// </summary>
        public AttachmentService attachmentService { get; set; }

        /// <summary>
        /// Used by GetSourceText to get the type name and owner name of bases owned by neither a
        /// user nor an organization.
        /// </summary>
        public TenantTypeService tenantTypeService { get; set; }

        /// <summary>
        /// 知识服务
        /// </summary>
        public KnowledgeService knowledgeService { get; set; }
        /// <summary>
        /// 收藏服务
        /// </summary>
        public FavoriteService favoriteService { get; set; }
        /// <summary>
        /// 态度服务
        /// </summary>
        public AttitudeService attitudeService { get; set; }
        /// <summary>
        /// 评论服务
        /// </summary>
        public CommentService commentService { get; set; }
        /// <summary>
        /// 用户服务
        /// </summary>
        public UserService userService { get; set; }
        /// <summary>
        /// 标签服务
        /// </summary>
        public TagService tagService { get; set; }
        /// <summary>
        /// 组织类型编号
        /// </summary>
        public string TenantTypeId { get { return TenantTypeIds.Instance().Attachment(); } }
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
            // Each lookup here checks the previous result for null, so an attachment
            // with no knowledge-base link gives an entry without a base label.
            var attachment = attachmentService.Get(activity.SourceId);
            // A missing attachment still yields an entry keyed by the activity id, but its value
            // is null, so the value side of the pair can be null.
            if (attachment == null)
                return new KeyValuePair<long, object>(activity.Id, null);
            // The attachment id is passed as the knowledge id, so this finds the base link
            // recorded for this attachment. The base itself is fetched only when such a link
            // exists.
            var kbInfo = knowledgeService.GetKnowledgeInBaseByKnowledgeId(attachment.Id);
            var kb = kbInfo == null ? null : knowledgeService.GetKB(kbInfo.KBId);
            var sourceText = string.Format("来自 [{0}]", kb == null ? null : kb.Name);
            var currentUser = UserContext.CurrentUser;
            // Favorite, support and comment data are looked up by the activity's source id and
            // source type, not by the attachment entity. Favorite and support are computed for the
            // signed-in user, while User shows the activity's author, so the same entry differs
            // per viewer.
            var viewData = new
            {
                ActivityKey = activity.ActivityItemKey,
                User = MobileViewModelAdapter.GetUserViewModel(activity.UserId),
                AddTime = activity.LastModified.ToFriendlyDate(),
                favorite = MobileViewModelAdapter.GetFavoriteItemViewModel(currentUser.UserId, activity.SourceId, activity.SourceTenantTypeId, FavoriteItemKeys.Instance.WikiFavorite()),
                behavor = attitudeService.GetSupportData(currentUser.UserId, activity.SourceId, activity.SourceTenantTypeId, activity.UserId),
                Comments = MobileViewModelAdapter.GetCommentListModel(activity.SourceId, activity.SourceTenantTypeId, OrderBy.ByCommentNumDesc),
                ShareFrom = GetSourceText(kb),
                attachment = new
                {
                    AttachmentId = attachment.Id,
                    Name = attachment.Name,
                    MediaType = attachment.MediaType.ToString(),
                    CommentURI = SiteUrls.Instance()._CreateComment(attachment.Id, TenantTypeIds.Instance().Attachment(), attachment.UserCreated),
                    DeleteURI = SiteUrls.Instance()._AttachmentDelete(attachment.Id),
                    Tag = kb == null ? null : new { TagId = kb.Id, TagName = kb.Name }
                }
            };
            return new KeyValuePair<long, object>(activity.Id, viewData);
        }

        /// <summary>
        /// Returns an empty string when there is no base or the base belongs to a user. Otherwise
        /// the label names the owning organization, or the owning tenant's type and name.
        /// </summary>
        private string GetSourceText(KnowledgeBase kb)
        {
            var text = string.Empty;
            if (kb != null && kb.TenantTypeId != TenantTypeIds.Instance().User())
            {
                if (kb.TenantTypeId == TenantTypeIds.Instance().Organization())
                {
                    var org = organizationService.Get(kb.OwnerId);

                    // Depth zero gets the fixed library label. Deeper organizations get their own
                    // name: a base owned by an organization named Sales at depth 2 gives
                    // 来自[Sales].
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
                    // Without a tenant name no label is shown, even though the type name is known.
                    // With type name Project and tenant name Alpha, the label is 来自Project[Alpha].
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
