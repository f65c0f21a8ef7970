/*
 * Turns report events into in-site notices. When a report receiver record is created, it notifies
 * either the auditor or a copied receiver. When a top-level comment is posted on a report, it
 * notifies the report's receivers and its author. RegisterEventHandler must run to hook both
 * handlers onto their EventBus After events, and each handler ignores every operation except
 * Create. Notices carry an HTML link whose data-href is the report detail URL, and the 580 passed
 * to Send matches the link's data-page-width.
 */
using System;
using System.Net;
using Brivivel.Core.Components.Notices;
using Brivivel.Core.Components.Attachments;
using Brivivel.Report.Models;
using Brivivel.Report.ViewModels;
using Brivivel.Report.Services;
using Brivivel.Core.Components.Users;
using Brivivel.Events;
using Brivivel.Core;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.Components.Comments;
using Brivivel.Core.Components.UserShip;
using Brivivel.Environment;
using Brivivel.Report.Extensions;

namespace Brivivel.Report.EventModules
{
    public class ReportMessageEventModule : IEventModule
    {
        public NoticeService noticeService { get; set; }
        public ReportService reportService { get; set; }
        public void RegisterEventHandler()
        {
            EventBus<ReportReceiver>.Instance().After += ReportReceiverAfter;
            EventBus<Comment>.Instance().After += CommentTask_After;
        }
        private void ReportReceiverAfter(ReportReceiver receiver, CommonEventArgs eventArgs)
        {
            if (eventArgs.EventOperationType.Equals(EventOperationType.Instance().Create()))
            {
                var report = reportService.Get(receiver.ReportId);
                var creator = string.Empty;
                var description = string.Empty;
                // The author's true name is HTML-encoded because it is inserted straight into
                // notice markup.
                var title = System.Web.HttpUtility.HtmlEncode(UserContext.GetTrueNameByUserId(report.AuthorId));
                var url = SiteUrls.Instance()._ReportDetail(report.Id);
                description = string.Format("<a href='javascript:;' data-href='{0}' class='pageslide notice-handle' data-page-width='580'>{1}</a>", url, report.ReportType.EnumMetadataDisplay());
                // An auditor record notifies report.AuditorId and returns, so the auditor never
                // also gets the copy notice; other records notify receiver.ReceiverId.
                if (receiver.IsAuditor)
                {
                    creator = string.Format("{0} 提交了 {1}。", title, description);
                    noticeService.Send(report.AuthorId, report.AuditorId, creator, url, 580);
                    return;
                }
                creator = string.Format("{0} 向你抄送了 {1}。", title, description);
                noticeService.Send(report.AuthorId, receiver.ReceiverId, creator, url, 580);
            }

        }

        private void CommentTask_After(Comment comment, CommonEventArgs eventArgs)
        {
            if (eventArgs.EventOperationType.Equals(EventOperationType.Instance().Create())
              && comment.ReferenceTenantTypeId.Equals(TenantTypeIds.Instance().Report()))
            {
                // Comments with UserId -1 produce no notices.
                if (comment.UserId == -1)
                {
                    return;
                }
                // Only top-level comments (ParentId 0) notify, so replies are skipped. The author
                // gets a separate Send after the batch to the receivers, with the same link and
                // text.
                if (comment.ParentId == 0)
                {
                    var report = reportService.Get(comment.ReferenceId);
                    var url = SiteUrls.Instance()._ReportDetail(report.Id);
                    var description = string.Format("<a href='javascript:;' data-href='{0}' class='pageslide notice-handle' data-page-width='580' title='{1}'>{1}</a>", url, WebUtility.HtmlEncode(report.Subject));
                    var creator = string.Format("{0} {1} 有了新的留言。", report.ReportType.EnumMetadataDisplay(), description);
                    var receiverIds = reportService.GetReceiverIds(report.Id);
                    noticeService.BatchSend(comment.UserId, receiverIds, creator, url, 580);
                    noticeService.Send(comment.UserId, report.AuthorId, creator, url, 580);
                }
            }

        }
    }
}
