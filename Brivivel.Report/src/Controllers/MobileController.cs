/*
 * Serves one report as JSON for mobile clients. When the report is missing or the current user may
 * not view it, the reply is an error or hint message object rather than an HTTP error status.
 * Viewing rights come from the Report_View extension in AuthorizerExtensions. The reply gathers
 * subject, body, attachments, author, auditor, receivers, date and comments through
 * MobileViewModelAdapter. Both services are set through public properties and must be filled
 * before Detail runs.
 */
using System;
using System.Web;
using System.Web.Mvc;
using Brivivel.Core.Security.Authorize;
using Brivivel.Report.ViewModels;
using Brivivel.Report.Services;
using Brivivel.Report.Models;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Attachments;
using Brivivel.Environment;
using Brivivel.Core.Components.Systems;
using Brivivel.Report.Extensions;
using Brivivel.UI.Widgets;
using Brivivel.Core.Components.Comments;
using Brivivel.Core;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.UserShip;
namespace Brivivel.Report.Controllers
{
    [UserAuthorize]
    public class MobileController : Controller
    {
        public ReportService reportService { get; set; }
        public AttachmentService attachmentService { get; set; }

        public ActionResult Detail(long reportId)
        {
            ReportEntity report = reportService.Get(reportId);
            // An Id of zero or less counts as not found, the same as null, so a blank entity never
            // reaches the permission check.
            if (report == null || report.Id <= 0)
            {
                return Json(new { Type = SystemMessageType.Error, Message = "没有找到相关的日/周报" }, JsonRequestBehavior.AllowGet);
            }
            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Report_View(report, user.UserId))
            {
                return Json(new { Type = SystemMessageType.Hint, Message = "没有权限查看相关的日/周报" }, JsonRequestBehavior.AllowGet);
            }
            #region 返回
            var result = new
            {
                Subject = report.Subject,
                Body = report.Body,
                Attachments = MobileViewModelAdapter.GetAttachmentListModel(reportService.GetResolvedAttachmentList(report)),
                Author = MobileViewModelAdapter.GetUserViewModel(report.AuthorId),
                Auditor = MobileViewModelAdapter.GetUserViewModel(report.AuditorId),
                Receivers = MobileViewModelAdapter.GetUserViewModel(reportService.GetReceiverIds(report.Id)),
                DateOccured = report.ReportType.Equals(ReportType.Daily) ? report.DateOccured.ToString("yyyy年MM月dd日") : report.WeekOccured(),
                CommentListModel = MobileViewModelAdapter.GetCommentListModel(report.Id, TenantTypeIds.Instance().Report(), Search.OrderBy.CreatedDateDescending),
                CreateComment = SiteUrls.Instance()._CreateComment(report.Id, TenantTypeIds.Instance().Report(), report.AuthorId)
            };
            return Json(result, JsonRequestBehavior.AllowGet);
            #endregion
        }
    }
}
