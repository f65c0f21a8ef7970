/*
 * Builds the URL strings for the task area's actions as extension methods on SiteUrls, so calling
 * code can write siteUrls._EditTask(id) and similar. Each method fills a RouteValueDictionary with
 * only the arguments that were actually supplied. It then passes the action name, a controller
 * name ("Task" or "Mobile"), RouteRegistration.Area and those values to CachedUrlHelper.Action.
 * The siteUrls receiver is never read; it only gives the methods somewhere to attach. _DeleteTask
 * and _EditTask first ask Authorizer whether the current user may act on the task, and return
 * String.Empty instead of a URL when the answer is no.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Security.Authorize;
using Brivivel.Mvc.Routes;
using Brivivel.Task.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Routing;

namespace Brivivel.Task.Extensions
{
    /// <summary>
    /// SiteUrls扩展类
    /// </summary>
    public static class SiteUrlsExtensions
    {
        #region 任务日历

        /// <summary>
        /// 任务日历地址
        /// </summary>
        public static string UserCalendarTasks(this SiteUrls siteUrls)
        {
            // No route values are passed, so the URL names only the action, the Task controller
            // and the area.
            return CachedUrlHelper.Action("UserCalendarTasks", "Task", RouteRegistration.Area);
        }

        /// <summary>
        /// 指定日期的任务列表地址
        /// </summary>
        /// <param name="date">指定日期</param>
        /// <returns></returns>
        public static string _UserCalendarTaskPanel(this SiteUrls siteUrls, DateTime? date = null)
        {
            // The dictionary starts empty, so leaving date null sends no date key at all rather
            // than an empty one.
            var data = new RouteValueDictionary();
            if (date != null)
            {
                // The nullable DateTime is added as given, with no conversion to UTC or to any
                // format here.
                data.Add("date", date);
            }
            return CachedUrlHelper.Action("_UserCalendarTaskPanel", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 团队日历地址
        /// </summary>
        public static string TeamCalendarTasks(this SiteUrls siteUrls)
        {
            // Like UserCalendarTasks, this takes no parameters and passes no route values.
            return CachedUrlHelper.Action("TeamCalendarTasks", "Task", RouteRegistration.Area);
        }

        /// <summary>
        /// 指定日期的团队任务列表
        /// </summary>
        /// <param name="date">指定日期</param>
        public static string _TeamCalendarTaskPanel(this SiteUrls siteUrls, DateTime? date = null)
        {
            // Same shape and same omission rule as _UserCalendarTaskPanel, aimed at the
            // _TeamCalendarTaskPanel action.
            var data = new RouteValueDictionary();
            if (date != null)
            {
                data.Add("date", date);
            }
            return CachedUrlHelper.Action("_TeamCalendarTaskPanel", "Task", RouteRegistration.Area, data);
        }
        #endregion

        /// <summary>
        /// 工作安排总览
        /// </summary>
        public static string WorkOverview(this SiteUrls siteUrls)
        {
            // No route values are sent; the URL is just action, controller and area.
            return CachedUrlHelper.Action("WorkOverview", "Task", RouteRegistration.Area);
        }

        /// <summary>
        /// 参与的任务
        /// </summary>
        /// <param name="siteUrls">站点链接</param>
        /// <param name="keyword">任务名</param>
        /// <param name="status">任务状态</param>
        /// <param name="pageIndex">页索引</param>
        /// <returns></returns>
        public static string _PartneredTasks(this SiteUrls siteUrls, string keyword = null, TaskStatus? status = null, int? pageIndex = null)
        {
            // Each filter is added only when it is set: a null or empty keyword, a null status and
            // a null pageIndex are all left out. For example, _PartneredTasks("report",
            // TaskStatus.Started) produces values keyword=report and status holding
            // TaskStatus.Started, with no pageIndex key.
            var data = new RouteValueDictionary();
            // String.IsNullOrEmpty treats an empty keyword like no keyword, but a keyword of only
            // spaces is still sent.
            if (!String.IsNullOrEmpty(keyword))
            {
                data.Add("keyword", keyword);
            }
            if (status != null)
            {
                data.Add("status", status);
            }
            // pageIndex is checked only for null; 0 or a negative index is passed along unchanged.
            if (pageIndex != null)
            {
                data.Add("pageIndex", pageIndex);
            }
            return CachedUrlHelper.Action("_PartneredTasks", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 旁观的任务
        /// </summary>
        /// <param name="siteUrls">站点链接</param>
        /// <param name="keyword">任务名</param>
        /// <param name="status">任务状态</param>
        /// <param name="pageIndex">页索引</param>
        /// <returns></returns>
        public static string _ViewedTasks(this SiteUrls siteUrls, string keyword = null, TaskStatus? status = null, int? pageIndex = null)
        {
            // Same three optional filters and the same omission rules as _PartneredTasks, aimed at
            // the _ViewedTasks action.
            var data = new RouteValueDictionary();
            if (!String.IsNullOrEmpty(keyword))
            {
                data.Add("keyword", keyword);
            }
            if (status != null)
            {
                data.Add("status", status);
            }
            if (pageIndex != null)
            {
                data.Add("pageIndex", pageIndex);
            }
            return CachedUrlHelper.Action("_ViewedTasks", "Task", RouteRegistration.Area, data);
        }

        #region 查看团队任务（团队任务列表）

        /// <summary>
        /// 团队任务列表
        /// </summary>
        public static string _TeamTaskList(this SiteUrls siteUrls, string keyword = null, TaskStatus? status = null)
        {
            // Takes keyword and status but no pageIndex, unlike _PartneredTasks and _ViewedTasks,
            // so this URL never carries a page number.
            var data = new RouteValueDictionary();
            if (!String.IsNullOrEmpty(keyword))
            {
                data.Add("keyword", keyword);
            }
            if (status != null)
            {
                data.Add("status", status);
            }
            return CachedUrlHelper.Action("_TeamTaskList", "Task", RouteRegistration.Area, data);

        }

        /// <summary>
        /// 组织下的任务列表
        /// </summary>
        public static string _OrganizationTaskList(this SiteUrls siteUrls, string keyword = null, TaskStatus? status = null)
        {
            // Same filters and rules as _TeamTaskList; only the action name,
            // _OrganizationTaskList, differs.
            var data = new RouteValueDictionary();
            if (!String.IsNullOrEmpty(keyword))
            {
                data.Add("keyword", keyword);
            }
            if (status != null)
            {
                data.Add("status", status);
            }
            return CachedUrlHelper.Action("_OrganizationTaskList", "Task", RouteRegistration.Area, data);

        }
        #endregion

        /// <summary>
        /// 任务所有者所属的团队任务
        /// </summary>
        /// <param name="tenantId">任务所有者的ID</param>
        /// <param name="tenantTypeId">任务所有者类型ID</param>
        /// <param name="date">日期</param>
        public static string _TenantCalendarTaskPanel(this SiteUrls siteUrls, long tenantId, string tenantTypeId, DateTime? date = null)
        {
            // tenantId and tenantTypeId are added unconditionally, whatever their values, for
            // example a tenantId of 0. Only date is optional and is left out when null.
            var data = new RouteValueDictionary();
            data.Add("tenantId", tenantId);
            data.Add("tenantTypeId", tenantTypeId);
            if (date != null)
            {
                data.Add("date", date);
            }
            return CachedUrlHelper.Action("_TenantCalendarTaskPanel", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 查看所有者所属的工作安排列表
        /// </summary>
        /// <param name="tenantId">任务所有者的ID</param>
        /// <param name="tenantTypeId">任务所有者类型ID</param>
        /// <param name="status">任务状态</param>
        /// <returns></returns>
        public static string _TenantListTasks(this SiteUrls siteUrls, long tenantId, string tenantTypeId, TaskStatus? status = null)
        {
            // The owner id and type are always sent. status is added only when non-null, so
            // passing null sends no status value.
            var data = new RouteValueDictionary();
            data.Add("tenantId", tenantId);
            data.Add("tenantTypeId", tenantTypeId);

            if (status != null)
            {
                data.Add("status", status);
            }
            return CachedUrlHelper.Action("_TenantListTasks", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 列出我参与的任务
        /// </summary>
        /// <param name="siteUrls">站点链接地址</param>
        /// <param name="tenantId">所有者的ID</param>
        /// <param name="tenantTypeId">所有者类型ID</param>
        /// <param name="status">工作安排活动项任务状态</param>
        /// <returns></returns>
        public static string _UserTasksInTenant(this SiteUrls siteUrls, long tenantId, string tenantTypeId, TaskStatus? status = null)
        {
            // Same keys and rules as _TenantListTasks, aimed at the _UserTasksInTenant action.
            var data = new RouteValueDictionary();
            data.Add("tenantId", tenantId);
            data.Add("tenantTypeId", tenantTypeId);

            if (status != null)
            {
                data.Add("status", status);
            }
            return CachedUrlHelper.Action("_UserTasksInTenant", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 创建任务
        /// </summary>
        /// <param name="tenantId">任务所属租户的ID</param>
        /// <param name="tenantTypeId">任务所属租户的类型</param>
        /// <param name="inDialog">是否在对话框中创建任务</param>
        /// <returns></returns>
        public static string _CreateTask(this SiteUrls siteUrls, long tenantId, string tenantTypeId, bool inDialog)
        {
            // tenantId is sent under the key "ownerId", unlike the tenant methods above that send
            // "tenantId". inDialog is always added, so false is sent explicitly. The target action
            // is "_Create", not "_CreateTask".
            var data = new RouteValueDictionary();
            data.Add("ownerId", tenantId);
            data.Add("tenantTypeId", tenantTypeId);
            data.Add("inDialog", inDialog);
            return CachedUrlHelper.Action("_Create", "Task", RouteRegistration.Area, data);
        }

        #region 任务详情、修改（包括工作安排）

        /// <summary>
        /// 删除任务
        /// </summary>
        public static string _DeleteTask(this SiteUrls siteUrls, long? taskId = null)
        {
            // With no taskId, the URL is built without a taskId value and without any permission
            // check.
            var data = new RouteValueDictionary();
            if (taskId != null)
            {
                // The Task_Delete check for the current user runs before the id is added. A
                // refusal returns String.Empty, so no delete URL is ever produced for a forbidden
                // task.
                if (!Authorizer.Instance().Task_Delete(taskId.Value, UserContext.CurrentUser.UserId))
                {
                    return String.Empty;
                }
                data.Add("taskId", taskId.Value);
            }
            return CachedUrlHelper.Action("_Delete", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 编辑任务
        /// </summary>
        public static string _EditTask(this SiteUrls siteUrls, long taskId)
        {
            // Unlike _DeleteTask, taskId is required here, so the Task_Update check always runs
            // first and a refusal yields String.Empty.
            if (!Authorizer.Instance().Task_Update(taskId, UserContext.CurrentUser.UserId))
            {
                return String.Empty;
            }
            var data = new RouteValueDictionary();
            data.Add("taskId", taskId);
            return CachedUrlHelper.Action("_Edit", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 修改任务的名称
        /// </summary>
        public static string _UpdateTaskName(this SiteUrls siteUrls, long taskId, string name = null)
        {
            // The new name travels under the generic key "value", the same key
            // _UpdateTaskDescription uses. A null or empty name leaves it out, giving a URL that
            // carries only taskId.
            var data = new RouteValueDictionary();
            data.Add("taskId", taskId);
            if (!String.IsNullOrEmpty(name))
            {
                data.Add("value", name);
            }
            return CachedUrlHelper.Action("_UpdateName", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 修改任务的描述
        /// </summary>
        public static string _UpdateTaskDescription(this SiteUrls siteUrls, long taskId, string description = null)
        {
            // The description is sent as "value" only when it is non-empty; otherwise the URL
            // holds just taskId.
            var data = new RouteValueDictionary();
            data.Add("taskId", taskId);
            if (!String.IsNullOrEmpty(description))
            {
                data.Add("value", description);
            }
            return CachedUrlHelper.Action("_UpdateDescription", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 修改任务的私有状态
        /// </summary>
        public static string _UpdateTaskPrivateStatus(this SiteUrls siteUrls, long taskId, bool? isPrivate = null)
        {
            // Only null leaves isPrivate out; false is a real value and is still sent.
            var data = new RouteValueDictionary();
            data.Add("taskId", taskId);
            if (isPrivate != null)
            {
                data.Add("isPrivate", isPrivate.Value);
            }
            return CachedUrlHelper.Action("_UpdatePrivateStatus", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 修改任务的开始时间
        /// </summary>
        public static string _UpdateTaskDateToStart(this SiteUrls siteUrls, long taskId, DateTime? dateToStart = null)
        {
            // The optional start date is added as its plain DateTime value, with no UTC
            // conversion, unlike TaskVM.AsModel.
            var data = new RouteValueDictionary();
            data.Add("taskId", taskId);
            if (dateToStart != null)
            {
                data.Add("dateToStart", dateToStart.Value);
            }
            return CachedUrlHelper.Action("_UpdateDateToStart", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 修改任务的到期时间
        /// </summary>
        public static string _UpdateTaskDateToFinish(this SiteUrls siteUrls, long taskId, DateTime? dateToFinish = null)
        {
            // Same rule as _UpdateTaskDateToStart: dateToFinish is added only when non-null and is
            // not converted.
            var data = new RouteValueDictionary();
            data.Add("taskId", taskId);
            if (dateToFinish != null)
            {
                data.Add("dateToFinish", dateToFinish.Value);
            }
            return CachedUrlHelper.Action("_UpdateDateToFinish", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 修改任务的工时
        /// </summary>
        public static string _UpdateTaskWorkingHours(this SiteUrls siteUrls, long taskId, float? hours = null)
        {
            // hours is checked only for null, so 0 or a negative value is still added.
            var data = new RouteValueDictionary();
            data.Add("taskId", taskId);
            if (hours != null)
            {
                data.Add("hours", hours);
            }
            return CachedUrlHelper.Action("_UpdateWorkingHours", "Task", RouteRegistration.Area, data);
        }



        /// <summary>
        /// 增加任务附件
        /// </summary>
        public static string _UploadTaskAttachments(this SiteUrls siteUrls, long taskId)
        {
            // Only taskId is sent; there are no optional values.
            var data = new RouteValueDictionary();
            data.Add("taskId", taskId);
            return CachedUrlHelper.Action("_UploadTaskAttachments", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 移除任务附件
        /// </summary>
        public static string _RemoveTaskAttachment(this SiteUrls siteUrls, long taskId, long? attachmentId = null)
        {
            // Without attachmentId, the URL carries only taskId.
            var data = new RouteValueDictionary();
            data.Add("taskId", taskId);
            if (attachmentId != null)
            {
                data.Add("attachmentId", attachmentId);
            }
            return CachedUrlHelper.Action("_RemoveTaskAttachment", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 启动任务
        /// </summary>
        public static string _StartTask(this SiteUrls siteUrls, long taskId)
        {
            // _StartTask, _SubmitTask and _FinishTask take just the taskId and, unlike _EditTask,
            // make no permission check here.
            var data = new RouteValueDictionary();
            data.Add("taskId", taskId);
            return CachedUrlHelper.Action("_Start", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 提交任务
        /// </summary>
        public static string _SubmitTask(this SiteUrls siteUrls, long taskId)
        {
            var data = new RouteValueDictionary();
            data.Add("taskId", taskId);
            return CachedUrlHelper.Action("_Submit", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 关闭任务
        /// </summary>
        public static string _FinishTask(this SiteUrls siteUrls, long taskId)
        {
            var data = new RouteValueDictionary();
            data.Add("taskId", taskId);
            return CachedUrlHelper.Action("_Finish", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 修改任务的负责人
        /// </summary>
        public static string _UpdateTaskUserIncharge(this SiteUrls siteUrls, long taskId, long? userIncharge = null)
        {
            // The new person in charge is sent as "userIncharge" only when non-null.
            var data = new RouteValueDictionary();
            data.Add("taskId", taskId);
            if (userIncharge != null)
            {
                data.Add("userIncharge", userIncharge.Value);
            }
            return CachedUrlHelper.Action("_UpdateUserIncharge", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 增加任务参与人
        /// </summary>
        public static string _AddTaskPartners(this SiteUrls siteUrls, long taskId, IEnumerable<long> partnerIds = null)
        {
            // An empty partnerIds sequence is treated like null and leaves memberIds out. Partners
            // and viewers share the key "memberIds", so only the action name tells them apart.
            var data = new RouteValueDictionary();
            data.Add("taskId", taskId);
            if ((partnerIds != null) && (partnerIds.Any()))
            {
                data.Add("memberIds", partnerIds);
            }
            return CachedUrlHelper.Action("_AddPartners", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 增加任务旁观人
        /// </summary>
        public static string _AddTaskViewers(this SiteUrls siteUrls, long taskId, IEnumerable<long> viewerIds = null)
        {
            // Same rule as _AddTaskPartners: viewerIds is sent as "memberIds" only when it is
            // non-null and has at least one element.
            var data = new RouteValueDictionary();
            data.Add("taskId", taskId);
            if ((viewerIds != null) && (viewerIds.Any()))
            {
                data.Add("memberIds", viewerIds);
            }
            return CachedUrlHelper.Action("_AddViewers", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 移除任务参与人
        /// </summary>
        public static string _RemoveTaskPartner(this SiteUrls siteUrls, long taskId, long? partnerId = null)
        {
            // Removing a single member uses the singular key "memberId", for partners and viewers
            // alike.
            var data = new RouteValueDictionary();
            data.Add("taskId", taskId);
            if (partnerId != null)
            {
                data.Add("memberId", partnerId.Value);
            }
            return CachedUrlHelper.Action("_RemovePartner", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 移除任务旁观人
        /// </summary>
        public static string _RemoveTaskViewer(this SiteUrls siteUrls, long taskId, long? viewerId = null)
        {
            // Same key and rule as _RemoveTaskPartner, aimed at the _RemoveViewer action.
            var data = new RouteValueDictionary();
            data.Add("taskId", taskId);
            if (viewerId != null)
            {
                data.Add("memberId", viewerId.Value);
            }
            return CachedUrlHelper.Action("_RemoveViewer", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 修改任务中人员的工时
        /// </summary>
        public static string _UpdateTaskWorkingHoursOfUser(this SiteUrls siteUrls, long taskId, long memberId, float? hours = null)
        {
            // taskId and memberId are both always sent; hours is added only when non-null, and 0
            // is still sent.
            var data = new RouteValueDictionary();
            data.Add("taskId", taskId);
            data.Add("memberId", memberId);
            if (hours != null)
            {
                data.Add("hours", hours);
            }
            return CachedUrlHelper.Action("_UpdateUserWorkingHours", "Task", RouteRegistration.Area, data);
        }

        /// <summary>
        /// 放弃任务
        /// </summary>
        public static string _QuitTask(this SiteUrls siteUrls, long taskId)
        {
            // Only taskId is sent, and no permission check is made here.
            var data = new RouteValueDictionary();
            data.Add("taskId", taskId);
            return CachedUrlHelper.Action("_Quit", "Task", RouteRegistration.Area, data);
        }

        #endregion


        #region 移动端地址

        /// <summary>
        /// 我的任务列表
        /// </summary>
        public static string UserTaskListData(this SiteUrls siteUrls)
        {
            // The mobile URLs use the "Mobile" controller in the same area and pass no route
            // values.
            return CachedUrlHelper.Action("UserTaskListData", "Mobile", RouteRegistration.Area);
        }

        /// <summary>
        /// 下级任务列表
        /// </summary>
        public static string SubordinateListData(this SiteUrls siteUrls)
        {
            // No route values are sent; the URL names only the SubordinateListData action.
            return CachedUrlHelper.Action("SubordinateListData", "Mobile", RouteRegistration.Area);
        }

        /// <summary>
        /// 领导的任务列表
        /// </summary>
        public static string JuniorListData(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("JuniorListData", "Mobile", RouteRegistration.Area);
        }

        /// <summary>
        /// 旁观任务列表
        /// </summary>
        public static string OnlookingTaskListData(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("OnlookingTaskListData", "Mobile", RouteRegistration.Area);
        }

        /// <summary>
        /// 任务详情
        /// </summary>
        public static string TaskDetail(this SiteUrls siteUrls)
        {
            // Unlike _TaskDetail, this sends no taskId, so the URL names only the TaskDetail
            // action.
            return CachedUrlHelper.Action("TaskDetail", "Mobile", RouteRegistration.Area);
        }

        /// <summary>
        /// 创建任务
        /// </summary>
        public static string CreateTaskForMobile(this SiteUrls siteUrls)
        {
            // Targets the same _Create action of the Task controller as _CreateTask, but sends no
            // ownerId, tenantTypeId or inDialog values.
            return CachedUrlHelper.Action("_Create", "Task", RouteRegistration.Area);
        }
        #endregion

        /// <summary>
        /// Builds the taskId value with a collection initializer instead of separate Add calls, and
        /// makes no permission check.
        /// </summary>
        public static string _TaskDetail(this SiteUrls siteUrls, long taskId)
        {
            return CachedUrlHelper.Action("_Detail", "Task", RouteRegistration.Area, new RouteValueDictionary()
            {
                { "taskId", taskId }
            });
        }

        /// <summary>
        /// No route values are sent for the schedule statistic URL.
        /// </summary>
        public static string _TaskScheduleStatistic(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_TaskScheduleStatistic", "Task", RouteRegistration.Area);
        }
    }
}
