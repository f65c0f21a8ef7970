/*
 * Builds URL strings for schedule actions in this module's route area, as extension methods on
 * SiteUrls. Each method puts into a RouteValueDictionary only the arguments that carry a value:
 * nullables that are set, strings that are not null or empty, and objects that are not null. It
 * then passes that dictionary with a fixed action, controller and area to CachedUrlHelper.Action,
 * so an omitted argument does not appear in the URL at all. The mobile group takes no arguments
 * and targets the Mobile controller, except CreateScheduleForMobile, which points at the Schedule
 * controller's CreateSchedule action.
 */
using Brivivel.Core;
using Brivivel.Mvc.Routes;
using System;
using System.Web.Mvc;

namespace Brivivel.Schedule.Extensions
{
    public static class SiteUrlsExtensions
    {
        /// <summary>
        /// 指定时间范围内的所有日程安排地址
        /// </summary>
        /// <param name="siteUrls"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public static string GetSchedules(this SiteUrls siteUrls, DateTime? startDate, DateTime? endDate, string memberIds, string orgIds)
        {
            // A null date or an empty id string is left out of the URL entirely rather than sent
            // as an empty value. memberIds and orgIds are passed through as single strings, so the
            // caller decides how the list is written.
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            if (!string.IsNullOrEmpty(memberIds))
                routeValues.Add("memberIds", memberIds);
            if (startDate.HasValue)
                routeValues.Add("startDate", startDate);
            if (endDate.HasValue)
                routeValues.Add("endDate", endDate);
            if (!string.IsNullOrEmpty(orgIds))
                routeValues.Add("orgIds", orgIds);
            return CachedUrlHelper.Action("GetSchedules", "Schedule", RouteRegistration.Area, routeValues);
        }

        public static string CreateSchedule(this SiteUrls siteUrls, DateTime? startDate, DateTime? endDate)
        {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            if (startDate.HasValue)
                routeValues.Add("startDate", startDate.Value);
            if (endDate.HasValue)
                routeValues.Add("endDate", endDate.Value);
            return CachedUrlHelper.Action("CreateSchedule", "Schedule", RouteRegistration.Area, routeValues);
        }

        /// <summary>
        /// scheduleId is optional, so calling ScheduleDetail() with no argument gives the bare
        /// action URL with no id in it.
        /// </summary>
        public static string ScheduleDetail(this SiteUrls siteUrls, long? scheduleId = null)
        {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            if (scheduleId.HasValue)
                routeValues.Add("scheduleId", scheduleId);
            return CachedUrlHelper.Action("ScheduleDetail", "Schedule", RouteRegistration.Area, routeValues);
        }
        public static string DeleteSchedule(this SiteUrls siteUrls, long? scheduleId = null)
        {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            if (scheduleId.HasValue)
                routeValues.Add("scheduleId", scheduleId);
            return CachedUrlHelper.Action("DeleteSchedule", "Schedule", RouteRegistration.Area, routeValues);
        }

        public static string EditSchedule(this SiteUrls siteUrls, long? scheduleId)
        {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            if (scheduleId.HasValue)
                routeValues.Add("scheduleId", scheduleId);
            return CachedUrlHelper.Action("EditSchedule", "Schedule", RouteRegistration.Area, routeValues);
        }

        /// <summary>
        /// An empty propertyName is dropped, but an empty-string propertyValue is not null and is
        /// still added. Only a null value is left out, so a null cannot be expressed through this
        /// URL.
        /// </summary>
        public static string EditScheduleInLine(this SiteUrls siteUrls, long? id, string propertyName, object propertyValue)
        {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            if (id.HasValue)
                routeValues.Add("id", id);
            if (!string.IsNullOrEmpty(propertyName))
                routeValues.Add("propertyName", propertyName);
            if (propertyValue != null)
                routeValues.Add("propertyValue", propertyValue);
            return CachedUrlHelper.Action("EditScheduleInLine", "Schedule", RouteRegistration.Area, routeValues);
        }

        /// <summary>
        /// The route keys keep the "str" prefix (strMemberIds, strOrgIds), unlike the memberIds and
        /// orgIds keys that GetSchedules uses.
        /// </summary>
        public static string AddScheduleMembers(this SiteUrls siteUrls, long? scheduleId, 
            string strMemberIds, string strOrgIds)
        {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            if (scheduleId.HasValue)
                routeValues.Add("scheduleId", scheduleId);
            if (!string.IsNullOrEmpty(strMemberIds))
                routeValues.Add("strMemberIds", strMemberIds);
            if (!string.IsNullOrEmpty(strOrgIds))
                routeValues.Add("strOrgIds", strOrgIds);
            return CachedUrlHelper.Action("AddScheduleMembers", "Schedule", RouteRegistration.Area, routeValues);
        }

        public static string AddScheduleAttachments(this SiteUrls siteUrls, long? scheduleId, string attachmentIds)
        {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            if (scheduleId.HasValue)
                routeValues.Add("scheduleId", scheduleId);
            if (!string.IsNullOrEmpty(attachmentIds))
                routeValues.Add("attachmentIds", attachmentIds);
            // The action name is "AddAttachments", not the method's own name.
            return CachedUrlHelper.Action("AddAttachments", "Schedule", RouteRegistration.Area, routeValues);
        }

        /// <summary>
        /// Unlike the other ids here, attachmentId is a string and is checked for emptiness, not
        /// HasValue.
        /// </summary>
        public static string DeleteScheduleAttachment(this SiteUrls siteUrls, long? scheduleId, string attachmentId)
        {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            if (scheduleId.HasValue)
                routeValues.Add("scheduleId", scheduleId);
            if (!string.IsNullOrEmpty(attachmentId))
                routeValues.Add("attachmentId", attachmentId);
            // Targets the "DeleteAttachment" action.
            return CachedUrlHelper.Action("DeleteAttachment", "Schedule", RouteRegistration.Area, routeValues);
        }

        [HttpPost]
        public static string RemoveScheduleMember(this SiteUrls siteUrls, long? scheduleId, long? memberId)
        {
            var routeValues = new System.Web.Routing.RouteValueDictionary();
            if (scheduleId.HasValue)
                routeValues.Add("scheduleId", scheduleId);
            if (memberId.HasValue)
                routeValues.Add("memberId", memberId);
            // Targets the "RemoveMember" action, a different name from this method's.
            return CachedUrlHelper.Action("RemoveMember", "Schedule", RouteRegistration.Area, routeValues);
        }

        #region mobile

        /// <summary>
        /// 获取用户本人日程安排
        /// </summary>
        /// <param name="siteUrls"></param>
        /// <returns></returns>
        public static string UserScheduleListData(this SiteUrls siteUrls)
        {
            // No route values are passed, so the URL is the bare action. Any filtering has to
            // travel in the request some other way.
            return CachedUrlHelper.Action("UserScheduleListData", "Mobile", RouteRegistration.Area);
        }

        /// <summary>
        /// 获取下属日程安排
        /// </summary>
        /// <param name="siteUrls"></param>
        /// <returns></returns>
        public static string SubordinateScheduleListData(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("SubordinateScheduleListData", "Mobile", RouteRegistration.Area);
        }

        /// <summary>
        /// 获取下级日程安排
        /// </summary>
        /// <param name="siteUrls"></param>
        /// <returns></returns>
        public static string JuniorScheduleListData(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("JuniorScheduleListData", "Mobile", RouteRegistration.Area);
        }

        /// <summary>
        /// 日程详情
        /// </summary>
        /// <param name="siteUrls"></param>
        /// <returns></returns>
        public static string ScheduleDetailForMobile(this SiteUrls siteUrls)
        {
            // Same action name as ScheduleDetail above, but on the Mobile controller and without a
            // scheduleId.
            return CachedUrlHelper.Action("ScheduleDetail", "Mobile", RouteRegistration.Area);
        }

        /// <summary>
        /// 创建日程
        /// </summary>
        /// <param name="siteUrls"></param>
        /// <returns></returns>
        public static string CreateScheduleForMobile(this SiteUrls siteUrls)
        {
            // Unlike the rest of this group, this uses the Schedule controller. It gives the same
            // URL as CreateSchedule called with both dates null.
            return CachedUrlHelper.Action("CreateSchedule", "Schedule", RouteRegistration.Area);
        }
        #endregion
    }
}
