/*
 * Serves the admin pages for groups. ManageGroups renders one page of groups filtered by keyword
 * and organization, and _DeleteGroup deletes a group by id on POST and answers with a JSON system
 * message; both use groupService, which must be set before a request arrives.
 */
using System.Web.Mvc;
using Brivivel.ControlPanel;
using Brivivel.Core;
using Brivivel.Database.Paging;
using Brivivel.Group.Models;
using Brivivel.Group.Services;

namespace Brivivel.Group.Controllers
{
    /// <summary>
    /// 小组的后台管理的Controller
    /// </summary>
    [AdminAuthorize]
    public class GroupAdminController : Controller
    {
        /// <summary>
        /// 小组服务接口
        /// </summary>
        public GroupService groupService { get; set; }

        /// <summary>
        /// 显示小组管理界面
        /// </summary>
        /// <param name="keyword">检索关键字</param>
        /// <param name="organization_OrganizationId">组织Id</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">页码</param>
        [HttpGet]
        public ActionResult ManageGroups(string keyword, long? organization_OrganizationId, int pageSize = 20, int pageIndex = 1)
        {
            PagingDataSet<GroupEntity> groups = this.groupService.GetsForAdmin(keyword, organization_OrganizationId, pageSize, pageIndex);

            // The filter values go back into ViewData so the view can show the current search;
            // organizationId stays null when no organization was chosen.
            ViewData["keyword"] = keyword;
            ViewData["organizationId"] = organization_OrganizationId;

            return View(groups);
        }

        /// <summary>
        /// 删除小组
        /// </summary>
        /// <param name="groupId">小组Id</param>
        [HttpPost]
        public JsonResult _DeleteGroup(long groupId)
        {
            this.groupService.Delete(groupId);
            // The message is built only after Delete returns, so an exception from Delete
            // propagates instead.
            return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
        }
    }
}
