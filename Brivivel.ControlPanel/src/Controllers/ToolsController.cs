/*
 * Serves control panel tools for rebuilding search indexes, clearing the cache and running
 * background system tasks by hand. Each tool has a GET page and a POST action that calls a
 * searcher, the cache service or the task scheduler and returns a SystemMessageData as JSON.
 * Exceptions from index rebuilds and task runs are logged and reported as errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using Brivivel.Web;
using Brivivel.Search;
using Brivivel.Logging;
using Brivivel.Core;
using Brivivel.Core.Components.SystemTasks;
using Brivivel.Mvc.Page;
using Brivivel.Caching;

namespace Brivivel.ControlPanel.Controllers
{
    [AdminAuthorize]
    [PageTitle("工具")]
    public class ToolsController : Controller
    {

        #region 装配件
        public IEnumerable<ISearcher> searchers { get; set; }
        public ICacheService cacheService { get; set; }
        public SystemTaskService systemTaskService { get; set; }
        #endregion

        /// <summary>
        /// 重建索引
        /// </summary>
        /// <returns></returns>
        public ActionResult RebuildIndex()
        {
            
            return View(searchers);
        }

        [HttpPost]
        public JsonResult _RebuildIndex(string searcherName)
        {
            // First throws InvalidOperationException when no searcher has that name. This happens
            // before the try, so that case is not logged or turned into an error message.
            var searcher = searchers.First(n => n.Name == searcherName);
            try
            {
                searcher.RebuildIndex();
            }
            catch (Exception exc)
            {
                LoggerFactory.GetLogger().Error(exc, "重建[" + searcherName + "]索引失败");
                return Json(new SystemMessageData(SystemMessageType.Error, "重建索引失败！请检查系统日志查看原因。"));
            }
            return Json(new SystemMessageData(SystemMessageType.Success, "重建索引成功！"));
        }


        /// <summary>
        /// 清空缓存
        /// </summary>
        /// <returns></returns>
        public ActionResult ClearCache()
        {
            return View();
        }

        [HttpPost]
        public JsonResult _ClearCache()
        {
            // Clears the whole cache through ICacheService.Clear; no key or region is chosen.
            cacheService.Clear();
            return Json(new SystemMessageData(SystemMessageType.Success, "更新缓存成功！"));
        }

        /// <summary>
        /// 系统后台任务
        /// </summary>
        /// <returns></returns>
        public ActionResult SystemTask()
        {
            var tasks = systemTaskService.GetAll();
            return View(tasks);
        }
        /// <summary>
        /// 运行系统后台任务
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _RunSystemTask(int id)
        {
            // The task is looked up before the try so its Name is available for the log message if
            // the run fails.
            var task = systemTaskService.Get(id);
            try
            {
                // The run goes through the scheduler from TaskSchedulerFactory by id, not through
                // the task object loaded above.
                TaskSchedulerFactory.GetScheduler().Run(id);
            }
            catch (Exception exc)
            {
                LoggerFactory.GetLogger().Error(exc, "任务[" + task.Name + "]运行失败");
                return Json(new SystemMessageData(SystemMessageType.Error, "任务运行失败！请检查系统日志查看原因。"));
            }
            return Json(new SystemMessageData(SystemMessageType.Success, "任务运行成功！"));
        }


    }
}
