/*
 * Handles the web side of daily and weekly reports. Dashboard widgets look up a report for a day
 * or week, and the create form comes with a suggested auditor and receivers. POST actions edit,
 * delete, attach files to or change the recipients of an existing report. Each action on an
 * existing report first loads it through ReportService and answers with a JSON error message when
 * it is missing. It then asks an Authorizer extension from AuthorizerExtensions before calling the
 * matching service method. Services arrive through public properties and must be set before any
 * action runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    public class ReportController : Controller
    {
        public ReportService reportService { get; set; }
        public AttachmentService attachmentService { get; set; }
        public OrganizationService organizationService { get; set; }
        public UserShipService userShipService { get; set; }
        public UserService userService { get; set; }
        public CommentService commentService { get; set; }

        #region Widgets
        [Widget("DailyReport", "日报")]
        [ChildActionOnly]
        public ActionResult _DailyReport(DateTime? date)
        {
            User user = UserContext.CurrentUser;
            // ViewData keeps the date as given, possibly null, while the lookup falls back to
            // DateTime.Now. Both widgets share the _Report view and differ only in reportType and
            // in which service lookup fills report.
            ViewData["date"] = date;
            ViewData["reportType"] = ReportType.Daily;
            ViewData["report"] = reportService.GetDailyReport(user.UserId, date ?? DateTime.Now);
            return View("_Report");
        }
        [Widget("WeeklyReport", "周报")]
        [ChildActionOnly]
        public ActionResult _WeeklyReport(DateTime? date)
        {
            User user = UserContext.CurrentUser;
            ViewData["date"] = date;
            ViewData["reportType"] = ReportType.Weekly;
            ViewData["report"] = reportService.GetWeeklyReport(user.UserId, date ?? DateTime.Now);
            return View("_Report");
        }
        public ActionResult _Detail(long reportId)
        {
            ReportEntity report = reportService.Get(reportId);
            // A missing report gives an HTTP 404 here, unlike the POST actions below, which answer
            // with a JSON error message.
            if (report == null)
            {
                return HttpNotFound();
            }
            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Report_View(report, user.UserId))
            {
                return this.NoPermissionResult();
            }
            // The comment count is taken under the report tenant type, so comments on other kinds
            // of content are not included.
            ViewBag.CommentCount = commentService.GetCommentCount(reportId, TenantTypeIds.Instance().Report());
            return View(report);
        }

        [Widget("UserReportStatus", "用户的报告状态")]
        [ChildActionOnly]
        public ActionResult _UserReportStatus(long userId, DateTime? date)
        {
            // Takes the user from the argument rather than the current user, and fills both the
            // daily and the weekly slot for the same date, which defaults to now.
            ViewData["dailyReport"] = reportService.GetDailyReport(userId, date ?? DateTime.Now);
            ViewData["weeklyReport"] = reportService.GetWeeklyReport(userId, date ?? DateTime.Now);
            return View();
        }

        [Widget("_ReportTab", "我的报告")]
        public ActionResult _ReportTab()
        {
            return View();
        }
        public ActionResult _UserReports()
        {

            return View();
        }
        public ActionResult _ReportList(ReportType reportType = ReportType.Daily, int pageIndex = 1)
        {
            User user = UserContext.CurrentUser;
            // Pages are fixed at five reports, and pageIndex starts at 1 by default.
            var reports = reportService.GetUserReports(user.UserId, reportType, 5, pageIndex);
            return View(reports);

        }
        #endregion

        #region Create
        public ActionResult _Create(DateTime? date, ReportType reportType)
        {

            User user = UserContext.CurrentUser;
            // The suggested auditor is chosen in three steps. First comes the head of the user's
            // organization when that head is someone else. Next, when the user heads the
            // organization, comes the head of its parent organization if one exists. Failing both,
            // it is the first userShip parent. Example: user 7 in an organization headed by 3 gets
            // auditor 3; if 7 heads it and the parent organization is headed by 2, the auditor is
            // 2.
            long? auditorId = null;
            var userOrganization = organizationService.GetOrganizationByUserId(user.UserId);
            if (userOrganization.UserInCharge.HasValue && userOrganization.UserInCharge.Value != user.UserId)
            {
                auditorId = userOrganization.UserInCharge.Value;
            }
            else if (userOrganization.UserInCharge.HasValue && userOrganization.UserInCharge.Value == user.UserId)
            {
                var parentOrgnization = organizationService.Get(userOrganization.ParentId);
                // A parent organization whose UserInCharge is null leaves auditorId null, so the
                // userShip fallback below can still fill it.
                if (parentOrgnization != null)
                {
                    auditorId = parentOrgnization.UserInCharge;
                }
            }
            var receivers = new List<long>();
            // Every userShip parent except the chosen auditor becomes a suggested receiver, so the
            // auditor is not listed twice. Example: parents 3 and 5 with auditor 3 give receivers
            // [5]; with no parents the list stays empty.
            var parents = userShipService.GetParents(user.UserId);
            if (parents != null && parents.Any())
            {
                if (!auditorId.HasValue)
                {
                    auditorId = parents.First().UserId;
                }
                foreach (var pId in parents.Select<User, long>(s => s.UserId))
                {
                    if (pId != auditorId)
                    {
                        receivers.Add(pId);
                    }
                }
            }
            var vm = new ReportVM()
            {
                ReportType = reportType,
                DateOccured = date ?? DateTime.Now,
                AuditorId_UserId = auditorId ?? user.UserId,
                Receivers_UserId = receivers
            };
            return View(vm);
        }

        [HttpPost]
        public ActionResult _Create(ReportVM vm)
        {
            User user = UserContext.CurrentUser;
            // The author always comes from the current user, never from the posted model, and the
            // subject is generated below, so any subject AsModel sets is overwritten.
            var report = vm.AsModel();
            report.AuthorId = user.UserId;
            // Daily subjects take the author's TrueName and the report date with two-digit month
            // and day. Weekly subjects take the year and the week number from GetWeekOfYear.
            if (report.ReportType.Equals(ReportType.Daily))
            {
                report.Subject = String.Format("{0}-{1}工作日报", user.TrueName, vm.DateOccured.ToString("MM月dd日"));
            }
            else
            {
                report.Subject = String.Format("{0}-{1}年第{2}周工作周报", user.TrueName, vm.DateOccured.Year, vm.DateOccured.GetWeekOfYear());
            }
            // Receivers and attachment ids from the form go into the same Create call as the
            // report.
            reportService.Create(report, vm.Receivers_UserId, vm.AttachmentIds);
            return Json(new SystemMessageData(SystemMessageType.Success, "提交成功"));
        }
        #endregion

        [HttpPost]
        public ActionResult _Delete(long reportId)
        {
            ReportEntity report = reportService.Get(reportId);
            if (report == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "没有找到要操作的报告"));
            }
            User user = UserContext.CurrentUser;
            // Deleting is allowed for the author or an administrator, a wider rule than
            // Report_Update, which admits the author only.
            if (!Authorizer.Instance().Report_Delete(report, user.UserId))
            {
                return this.NoPermissionResult();
            }
            reportService.Delete(report);
            return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
        }

        [HttpPost]
        public ActionResult _UpdateSubject(long reportId, string value)
        {
            ReportEntity report = reportService.Get(reportId);
            if (report == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "没有找到要操作的报告"));
            }
            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Report_Update(report, user.UserId))
            {
                return this.NoPermissionResult();
            }
            // The posted value replaces the subject and the whole entity is saved through Update;
            // only the author passes Report_Update.
            report.Subject = value;
            reportService.Update(report);
            return Json(new SystemMessageData(SystemMessageType.Success));
        }
        [HttpPost]
        public ActionResult _UpdateBody(long reportId, string value)
        {
            ReportEntity report = reportService.Get(reportId);
            if (report == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "没有找到要操作的报告"));
            }
            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Report_Update(report, user.UserId))
            {
                return this.NoPermissionResult();
            }
            // Same flow as _UpdateSubject, replacing the body instead.
            report.Body = value;
            reportService.Update(report);
            return Json(new SystemMessageData(SystemMessageType.Success));
        }

        [HttpPost]
        public ActionResult _UploadAttachments(long reportId, string attachmentIds)
        {
            if (string.IsNullOrEmpty(attachmentIds))
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "未选择任何附件"));
            }
            // Ids arrive as one comma-separated string, so "12,15" becomes 12 and 15. Select is
            // deferred, so Convert.ToInt64 runs only when the service enumerates ids, and a
            // non-numeric entry then throws FormatException.
            var attachmentIdArray = attachmentIds.Split(',');
            var ids = attachmentIdArray.Select<string, long>(n => Convert.ToInt64(n));
            if (ids == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "未选择任何附件"));
            }
            // The report and permission are checked after parsing, so an empty id string is
            // rejected before any lookup.
            ReportEntity report = reportService.Get(reportId);
            if (report == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "没有找到要操作的报告"));
            }
            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Report_Update(report, user.UserId))
            {
                return this.NoPermissionResult();
            }
            reportService.UploadAttachments(report, ids);
            return Json(new SystemMessageData(SystemMessageType.Success, "操作成功"));
        }
        [HttpPost]
        public ActionResult _RemoveAttachment(long reportId, long attachmentId)
        {
            // The attachment must exist before the report is loaded, though only attachmentId is
            // passed on to RemoveAttachment.
            Attachment attachment = attachmentService.Get(attachmentId);
            if (attachment == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "没有找到要移除的附件"));
            }
            ReportEntity report = reportService.Get(reportId);
            if (report == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "没有找到要操作的报告"));
            }
            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Report_Update(report, user.UserId))
            {
                return this.NoPermissionResult();
            }
            reportService.RemoveAttachment(report, attachmentId);
            return Json(new SystemMessageData(SystemMessageType.Success, "操作成功"));
        }

        [HttpPost]
        public ActionResult _UpdateAuditor(long reportId, long auditorId)
        {
            var report = reportService.Get(reportId);
            if (report == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "没有找到要操作的报告"));
            }
            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Report_Update(report, user.UserId))
            {
                return this.NoPermissionResult();
            }
            // Only the author may change the auditor; the new auditorId is handed to the service
            // as posted.
            reportService.UpdateAuditor(report, auditorId);
            return Json(new SystemMessageData(SystemMessageType.Success));
        }
        [HttpPost]
        public ActionResult _AddReceivers(long reportId, string receiverIds)
        {
            if (String.IsNullOrEmpty(receiverIds))
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "请选择要添加的抄送人"));
            }
            var receiverIdArray = receiverIds.Split(',');
            // Parsed the same way as in _UploadAttachments: comma-separated ids, converted lazily
            // when AddReceivers enumerates them.
            var ids = receiverIdArray.Select<string, long>(n => Convert.ToInt64(n));
            if (ids == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "请选择要添加的抄送人"));
            }
            ReportEntity report = reportService.Get(reportId);
            if (report == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "没有找到要操作的报告"));
            }
            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Report_Update(report, user.UserId))
            {
                return this.NoPermissionResult();
            }
            reportService.AddReceivers(reportId, ids);
            return Json(new SystemMessageData(SystemMessageType.Success));
        }
        [HttpPost]
        public ActionResult _RemoveReceiver(long reportId, long receiverId)
        {
            // The receiver must be an existing user, yet the removal itself uses only the two ids.
            User receiver = userService.GetUser(receiverId);
            if (receiver == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "没有找到要移除的抄送人"));
            }
            ReportEntity report = reportService.Get(reportId);
            if (report == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "没有找到要操作的报告"));
            }
            User user = UserContext.CurrentUser;
            if (!Authorizer.Instance().Report_Update(report, user.UserId))
            {
                return this.NoPermissionResult();
            }

            reportService.RemoveReceiver(reportId, receiverId);
            return Json(new SystemMessageData(SystemMessageType.Success, "操作成功"));
        }
    }
}
