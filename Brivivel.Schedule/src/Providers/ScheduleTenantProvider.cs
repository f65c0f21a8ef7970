/*
 * Describes schedules to the core tenant system: a fixed type id, display name, table and key
 * column, plus per-object name, detail URL, slide page target and page width. Only the name lookup
 * touches data, through the scheduleService property, which must be assigned before TenantName is
 * called. The mobile subclass inherits all of this and adds a hash-routed URL for the mobile
 * client.
 */
using Brivivel.Core;
using Brivivel.Core.TenantTypes;
using Brivivel.Schedule.Extensions;
using Brivivel.Schedule.Models;

namespace Brivivel.Schedule.Providers
{
    public class ScheduleTenantProvider : ITenantProvider
    {
        public ScheduleService scheduleService { get; set; }

        public string TenantTypeId
        {
            get { return TenantTypeIds.Instance().Schedule(); }
        }
        public string TenantTypeName
        {
            get { return "日程"; }
        }
        public string TenantTableName
        {
            get { return "Schedule"; }
        }
        public string TenantTableId
        {
            get { return "Id"; }
        }

        /// <summary>
        /// If no schedule exists for objectId, an empty name is returned.
        /// </summary>
        public string TenantName(long objectId)
        {
            var schedule = scheduleService.GetSchedule(objectId);

            return schedule == null ? string.Empty : schedule.Name;
        }

        public string TenantUrl(long objectId)
        {
            return SiteUrls.Instance().ScheduleDetail(objectId);
        }

        public string TenantLogo(long objectId)
        {
            // Schedules have no logo, so every id gets an empty string.
            return string.Empty;
        }
        public PageTarget PageTarget(long objectId)
        {
            return Brivivel.Core.TenantTypes.PageTarget.Slide;
        }
        public int PageWidth(long objectId)
        {
            // The same width is returned for every schedule, whatever objectId is.
            return 580;
        }
    }

    public class MobileScheduleTenantProvider : ScheduleTenantProvider, IMobileTenantProvider
    {
        public string MobileTenantUrl(long tenantId)
        {
            // For id 42 this yields "/mobile#/ScheduleDetail/42". The part after "#" is a fragment
            // that the browser does not send to the server.
            return string.Format("/mobile#/ScheduleDetail/{0}", tenantId);
        }
    }
}
