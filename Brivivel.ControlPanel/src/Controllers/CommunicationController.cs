/*
 * Serves the admin panel's comment pages: listing comments with filters and deleting them in bulk.
 * ManageComments pulls one page of comments filtered by tenant type, author and date range from
 * CommentService, then copies the filters back into ViewData so the view can rebuild search and
 * paging links, along with a tenant-type dropdown. _DeleteComment removes several comments in one
 * POST and answers with a JSON message.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Comments;
using Brivivel.Core.Components.SiteSetting;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.Paging;
using Brivivel.Mvc.Page;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace Brivivel.ControlPanel.Controllers
{
    [PageTitleAttribute("社交")]
    [AdminAuthorizeAttribute]
    public class CommunicationController : Controller
    {
        /// <summary>
        /// Each action calls into these properties, so they must be assigned before a request
        /// reaches the controller.
        /// </summary>
        public CommentService commentService { get; set; }
        public TenantTypeService tenantTypeService { get; set; }
        public ISettingsManager<CommentSettings> commentManager { get; set; }
        /// <summary>
        /// 评论管理
        /// </summary>
        [HttpGet]
        public ActionResult ManageComments(string tenantTypeId, long? author_UserId,
            DateTime? startDate, DateTime? endDate,
            int pageSize = 20, int pageIndex = 1)
        {
            PagingDataSet<Comment> dataSet = commentService.GetCommentsForAdmin(
                tenantTypeId, author_UserId, startDate, endDate, pageSize, pageIndex);

            // 回传日期（用于分页、搜索）
            ViewData["commentSettings"] = commentManager.Get();
            // The author filter is stored under the key "userId", not under its parameter name.
            ViewData["userId"] = author_UserId;
            ViewData["startDate"] = startDate;
            ViewData["endDate"] = endDate;
            ViewData["tenantTypeId"] = tenantTypeId;
            ViewData["tenants"] = GetTenantSelectList(tenantTypeId);

            return View(dataSet);
        }
        /// <summary>
        /// 删除评论（多个）
        /// </summary>
        [HttpPost]
        public JsonResult _DeleteComment(IEnumerable<long> commentId)
        {
            // All ids go to the service in one call. The success reply is sent once Delete returns
            // without throwing.
            commentService.Delete(commentId);
            return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
        }
        private SelectList GetTenantSelectList(string tenantTypeId)
        {
            IEnumerable<string> commentTenantTypes = commentService.GetTenantTypes();
            SelectList selectList = null;
            // Both branches build the same items. The second one also marks tenantTypeId as
            // selected, so an empty filter leaves nothing preselected.
            if (string.IsNullOrEmpty(tenantTypeId))
            {
                // Each comment tenant type id becomes an option value, shown with the name
                // TenantTypeService returns for it.
                selectList = new SelectList(commentTenantTypes.Select((n) => new
                {
                    text = tenantTypeService.GetTenantTypeName(n),
                    value = n
                }), "value", "text");
            }
            else
            {
                selectList = new SelectList(commentTenantTypes.Select((n) => new
                {
                    text = tenantTypeService.GetTenantTypeName(n),
                    value = n
                }), "value", "text", tenantTypeId);
            }

            return selectList;
        }
    }
}
