/*
 * Sends a notice to an attachment's uploader when another user creates a comment on that
 * attachment. RegisterEventHandler subscribes Comment_After to the Comment event bus's After
 * event. The handler keeps only create operations on attachment comments, loads the attachment,
 * builds an HTML link whose form depends on CanPreview, and hands it to the notice service. Both
 * service properties must be set before the first comment event arrives.
 */
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Comments;
using Brivivel.Core.Components.Notices;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;
using Brivivel.Events;
using System;

namespace Brivivel.Core.Components.Documentes.EventModules
{
    public class DocumentMessageEventModule : IEventModule
    {
        public AttachmentService attachmentService { set; get; }
        public NoticeService noticeService { set; get; }
        public void RegisterEventHandler()
        {
            // Call this once: each += adds another subscription, and each subscription sends its
            // own notice per comment.
            EventBus<Comment>.Instance().After += Comment_After;
        }

        private void Comment_After(Comment comment, CommonEventArgs eventArgs)
        {
            if (eventArgs.EventOperationType.Equals(EventOperationType.Instance().Create()) && 
                comment.ReferenceTenantTypeId == TenantTypeIds.Instance().Attachment())
            {
                var attachment = this.attachmentService.Get(comment.ReferenceId);
                // A user commenting on their own attachment gets no notice.
                if (attachment.UserCreated != comment.UserId)
                {
                    var statusCode = 0;
                    var requestUrl = string.Empty;
                    var linkText = string.Empty;
                    // Previewable attachments get a link that opens AttachmentDetail in a new tab.
                    // Other attachments get a link with no real href, carrying the
                    // OtherAttachmentDetail URL in data-href for a page-slide, and statusCode
                    // becomes 404.
                    if (attachment.CanPreview)
                    {
                        requestUrl = SiteUrls.Instance().AttachmentDetail(attachment.Id);
                        linkText = string.Format("<a href='{0}' class='notice-handle'' target='_blank'>点击查看</a>", requestUrl);
                    }
                    else
                    {
                        statusCode = 404;
                        requestUrl = SiteUrls.Instance().OtherAttachmentDetail(attachment.Id);
                        linkText = string.Format("<a href='javascript:;' data-href='{0}' class='notice-handle pageslide' data-page-width='404'>点击查看</a>",requestUrl);
                    }
                    // The commenter's name is HTML-encoded because it is embedded in markup.
                    // linkText is already markup and goes in as it is.
                    var noticeMessage = string.Format("{0} 评论了你的文档，{1}。",System.Web.HttpUtility.HtmlEncode(UserContext.GetTrueNameByUserId(comment.UserId)), linkText);
                    // The commenter is the sender and the attachment's creator is the receiver.
                    // The notice also carries the attachment id and tenant type.
                    this.noticeService.Send(comment.UserId, attachment.UserCreated, noticeMessage, requestUrl, statusCode , attachment.Id, TenantTypeIds.Instance().Attachment());
                }
            }
        }
    }
}
