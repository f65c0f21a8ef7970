/*
 * Sends in-site notices when a microblog is created or when a comment is added to one. On create,
 * users listed in NoticeUser get a notice message; users @-mentioned in AtUser who were not notice
 * recipients get an @ message, worded for a share or a notice. The author is skipped in both
 * cases. On a comment create that refers to a microblog, the post's author is told about the
 * comment.
 */
using System;
using System.Linq;
using Brivivel.Core;
using Brivivel.Core.Components.Comments;
using Brivivel.Core.Components.Notices;
using Brivivel.Events;
using Brivivel.Microblog.Extensions;
using Brivivel.Microblog.Models;
using Brivivel.Microblog.Services;
using Brivivel.Core.Data;
using System.IO;
using Brivivel.Core.Components.Counting;
using Brivivel.Core.Components.Users;
using TenantTypeIdsExtensions = Brivivel.Microblog.Extensions.TenantTypeIdsExtensions;

namespace Brivivel.Microblog.EventModules
{
    public class MicroblogNoticeEventModule : IEventModule
    {
        public NoticeService noticeService { get; set; }
        public MicroblogService microblogService { get; set; }
        public AtUserBodyProcessor bodyProcessor { get; set; }

        public void RegisterEventHandler()
        {
            EventBus<MicroblogEntity>.Instance().After += new CommonEventHandler<MicroblogEntity, CommonEventArgs>(MicroblogNoticeModule_After);
            EventBus<Brivivel.Core.Components.Comments.Comment>.Instance().After += new CommonEventHandler<Brivivel.Core.Components.Comments.Comment, CommonEventArgs>(Comment_After);
        }


        void MicroblogNoticeModule_After(MicroblogEntity microblog, CommonEventArgs eventArgs)
        {
            if (eventArgs.EventOperationType == EventOperationType.Instance().Create())
            {
                var url = SiteUrls.Instance().MicroblogDetail(microblog.Id);
                // The name is HTML-encoded because it is placed inside the HTML tip string.
                string userName = System.Web.HttpUtility.HtmlEncode(Core.Components.Users.UserContext.GetTrueNameByUserId(microblog.UserId));

                //处理用户通知。
                var noticeUserIds = bodyProcessor.GetAtOrNoticeUserIds(microblog.NoticeUser);
                // Duplicates and the author are removed, so listing yourself as a notice user
                // sends nothing.
                foreach (var atUserId in noticeUserIds.Distinct().Where(n => n != microblog.UserId))
                {
                    string tip = string.Format("{0} 给你发送了通知，<a href='javascript:;' data-href='{1}' class='pageslide notice-handle' data-page-width='580'>点击查看</a>。", userName, url);
                    noticeService.Send(microblog.UserId, atUserId, tip, url, 580, microblog.Id, TenantTypeIdsExtensions.Microblog(Core.TenantTypes.TenantTypeIds.Instance()));
                }

                //一般@处理
                var atUserIds = bodyProcessor.GetAtOrNoticeUserIds(microblog.AtUser);
                // Except drops users who already got the notice message, so someone in both lists
                // gets one message. For example, author 3 with notice list [3, 4] and at list [4,
                // 5] yields a notice to 4 and an @ message to 5.
                foreach (var atUserId in atUserIds.Distinct().Except(noticeUserIds).Where(n => n != microblog.UserId))
                {
                    string tip = string.Empty;
                    // The wording depends on whether the post itself is a notice.
                    if (string.IsNullOrEmpty(microblog.NoticeUser))
                    {
                        tip = string.Format("{0} 在分享中@了你，<a href='javascript:;' data-href='{1}' class='pageslide notice-handle' data-page-width='580'>点击查看</a>。", userName, url);
                    }
                    else
                    {
                        tip = string.Format("{0} 在通知中@了你，<a href='javascript:;' data-href='{1}' class='pageslide notice-handle' data-page-width='580'>点击查看</a>。", userName, url);
                    }

                    noticeService.Send(microblog.UserId, atUserId, tip, url, 580, microblog.Id, TenantTypeIdsExtensions.Microblog(Core.TenantTypes.TenantTypeIds.Instance()));
                }
            }
        }

        void Comment_After(Comment comment, CommonEventArgs eventArgs)
        {
            // Only created comments whose reference tenant type is microblog are handled; their
            // ReferenceId is then the microblog id.
            if (eventArgs.EventOperationType.Equals(EventOperationType.Instance().Create()) && comment.ReferenceTenantTypeId == TenantTypeIdsExtensions.Microblog(Brivivel.Core.TenantTypes.TenantTypeIds.Instance()))
            {

                // The referenced microblog must exist, since its fields are read directly.
                var microblog = microblogService.Get(comment.ReferenceId);
                var tip = string.Empty;

                string userName = System.Web.HttpUtility.HtmlEncode(Core.Components.Users.UserContext.GetTrueNameByUserId(comment.UserId));
                var url = SiteUrls.Instance().MicroblogDetail(microblog.Id);
                if (string.IsNullOrEmpty(microblog.NoticeUser))
                {
                    tip = string.Format("{0} 评论了你的分享，<a href='javascript:;' data-href='{1}' class='pageslide notice-handle' data-page-width='580'>点击查看</a>。", userName, url);
                }
                else
                {
                    tip = string.Format("{0} 评论了你的通知，<a href='javascript:;' data-href='{1}' class='pageslide notice-handle' data-page-width='580'>点击查看</a>。", userName, url);
                }
                // The notice goes from the commenter to the post author, including when authors
                // comment on their own post.
                noticeService.Send(comment.UserId, microblog.UserId, tip, url, 580, microblog.Id, TenantTypeIdsExtensions.Microblog(Core.TenantTypes.TenantTypeIds.Instance()));
            }
        }
    }
}
