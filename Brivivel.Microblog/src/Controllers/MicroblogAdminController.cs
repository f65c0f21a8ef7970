/*
 * Admin endpoints for microblogs: a paged, filtered listing whose filter values are echoed back to
 * the view, and a bulk delete that answers with a JSON success message.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using Brivivel.Core;
using Brivivel.Microblog.Models;
using Brivivel.Microblog.Services;

namespace Brivivel.Microblog.Controllers
{
    public class MicroblogAdminController : Controller
    {
        public MicroblogService microblogService { get; set; }

        [HttpGet]
        public ActionResult ManageMicroblogs(long? author_UserId,MicroblogQuery query, int pageSize = 20, int pageIndex = 1)
        {
            // The author id passed to the action overrides any UserId bound into the query object.
            query.UserId = author_UserId;

            var result = microblogService.GetMicroblogsForAdmin(query, pageSize, pageIndex);

            ViewData["userId"] = query.UserId;
            ViewData["keyword"] = query.Keyword;
            ViewData["startDate"] = query.StartDate;
            ViewData["endDate"] = query.EndDate;

            return View(result);
        }

        [HttpPost]
        public JsonResult _DeleteMicroblog(List<long> microblogId)
        {
            // Ids are deleted one at a time; an empty list deletes nothing and still reports
            // success.
            foreach (var id in microblogId)
            {
                microblogService.Delete(id);
            }
            return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
        }
    }
}
