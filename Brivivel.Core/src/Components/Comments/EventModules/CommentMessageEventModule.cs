/*
 * Sends notices when a comment is created. RegisterEventHandler subscribes a handler to the
 * comment event bus. The handler builds a "view" link to the commented object from that tenant's
 * URL, page target and page width. It then batch-sends a mention notice to users @-mentioned in
 * the body and, for replies, a notice to the parent comment's author. The handler uses the
 * settable service properties, so they need to be assigned before any comment event is raised.
 */
using System.Collections.Generic;
using Brivivel.Core.Components.Notices;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Data;
using Brivivel.Core.TenantTypes;
using Brivivel.Events;

namespace Brivivel.Core.Components.Comments.EventModules
{
    public class CommentMessageEventModule : IEventModule
    {
        public CommentService commentService { get; set; }

        public NoticeService noticeService { get; set; }

        public TenantTypeService tenantTypeService { get; set; }

        public AtUserBodyProcessor bodyProcessor { get; set; }

        public void RegisterEventHandler()
        {
            // Adding the handler with += means each call to this method attaches it again, so
            // calling it twice would send every notice twice.
            EventBus<Comment>.Instance().After += Comment_After;
        }

        /// <summary>
        /// Handles only created comments: it notifies users @-mentioned in the body, then the
        /// author of the parent comment.
        /// </summary>
        private void Comment_After(Comment comment, CommonEventArgs eventArgs)
        {
            if (eventArgs.EventOperationType.Equals(EventOperationType.Instance().Create()))
            {
                var noticeTemplate = string.Empty;
                var toUsersInfo = tenantTypeService.GetTenantUrl(comment.ReferenceTenantTypeId, comment.ReferenceId);
                // The commenter's true name is HTML-encoded because it is inserted into the
                // notice's HTML markup.
                var createUser = System.Web.HttpUtility.HtmlEncode(UserContext.GetTrueNameByUserId(comment.UserId));
                var detailSlide = tenantTypeService.GetTenantPageTarget(comment.ReferenceTenantTypeId, comment.ReferenceId);
                var pageWidth = tenantTypeService.GetTenantPageWidth(comment.ReferenceTenantTypeId, comment.ReferenceId);

                //加入滑动层高宽。
                var viewUrl = string.Empty;
                // Slide links use the pageslide class with a fixed data-page-width of 580, while
                // the tenant's pageWidth is passed to the notice service separately. Any other
                // target gets a plain link.
                switch (detailSlide)
                {
                    case PageTarget.Blank:
                        // Blank opens the target in a separate browser window or tab.
                        viewUrl = string.Format("<a href='{0}' class='notice-handle' target=\"_black\">点击查看</a>", toUsersInfo);
                        break;
                    case PageTarget.Slide:
                        viewUrl = string.Format("<a href='javascript:;' data-href='{0}' class='pageslide notice-handle' data-page-width='580'>点击查看</a>", toUsersInfo);
                        break;
                    default:
                        viewUrl = string.Format("<a href='{0}' class='notice-handle'>点击查看</a>", toUsersInfo);
                        break;
                }

                var atIds = new List<long>();
                var atUsers = new List<long>();
                // atIds receives the mentioned user ids that are sent the notice; atUsers is
                // filled but not read here.
                bodyProcessor.GetAtIds(comment.Body, out atIds, out atUsers);
                noticeTemplate = string.Format("{0} 在评论中@了你, {1}。", createUser, viewUrl);
                noticeService.BatchSend(comment.UserId, atIds, noticeTemplate , toUsersInfo , pageWidth);

                // ParentId 0 means a top-level comment, which has nobody to reply to.
                if (comment.ParentId > 0)
                {
                    var parent = commentService.Get(comment.ParentId);
                    noticeTemplate = string.Format("{0} 回复了你的评论，{1}。", createUser, viewUrl);
                    // Unlike BatchSend, the reply notice also passes the commented object's id and
                    // tenant type, and it reuses the same viewUrl and sender.
                    noticeService.Send(comment.UserId, parent.UserId, noticeTemplate, toUsersInfo, pageWidth,comment.ReferenceId, comment.ReferenceTenantTypeId);
                }
            }
        }
    }
}
