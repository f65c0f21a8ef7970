/*
 * Admin-only project management: lists projects page by page with keyword and organization
 * filters, and deletes a project by id, answering with a JSON success message.
 */
namespace Brivivel.Project.Controllers
{
    using Brivivel.ControlPanel;
    using Brivivel.Core;
    using Brivivel.Database.Paging;
    using Brivivel.Project.Models;
    using Brivivel.Project.Services;
    using System.Web.Mvc;
    
    [AdminAuthorize]
    public class ProjectAdminController : Controller
    {
        /// <summary>
        /// Both actions call this service, so it must be set before either runs.
        /// </summary>
        public ProjectService projectService { get; set; }

        [HttpGet]        
        public ActionResult ManageProjects(string keyword, long? organization_OrganizationId, int pageSize = 20, int pageIndex = 1)
        {
            // The defaults give the first page of 20 projects when no paging values are posted.
            PagingDataSet<ProjectEntity> projects = projectService.GetsForAdmin(keyword, organization_OrganizationId, pageSize, pageIndex);
            ViewData["keyword"] = keyword;
            ViewData["organizationId"] = organization_OrganizationId;
            return View(projects);
        }

        [HttpPost]
        public JsonResult _DeleteProject(long projectId)
        {
            projectService.Delete(projectId);
            return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
        }
    }

}
