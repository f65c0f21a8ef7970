/*
 * Sends in-app notices when schedules and their members change. RegisterEventHandler attaches four
 * handlers to the event bus. Each handler builds the schedule detail URL and, except for deletion,
 * an HTML anchor around the encoded schedule name, then calls NoticeService. The update and member
 * handlers read current state through ScheduleService, so both property setters must be filled
 * before any event fires. Deletion uses the member IDs carried in its event args instead of
 * querying ScheduleService.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Notices;
using Brivivel.Core.Components.Reminder;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;
using Brivivel.Events;
using Brivivel.Schedule.Extensions;
using Brivivel.Schedule.Models;
using System;
using System.Web;

namespace Brivivel.Schedule.EventModules
{
    /// <summary>
    /// 日程的消息通知事件。
    /// </summary>
    public class ScheduleNoticeEventModule : IEventModule
    {
        /// <summary>
        /// Both services are supplied from outside through these public setters, and the handlers
        /// use them without null checks.
        /// </summary>
        public NoticeService noticeService { get; set; }
        public ScheduleService scheduleService { get; set; }

        public void RegisterEventHandler()
        {
            EventBus<ScheduleEntity>.Instance().After += Schedule_After;//日程成功创建后的消息通知事件。
            EventBus<ScheduleEntity, ScheduleUpdateEventArgs>.Instance().After += ScheduleUpdate_After;
            EventBus<ScheduleEntity, ScheduleDeleteEventArgs>.Instance().After += ScheduleDelete_After;
            EventBus<ScheduleMember>.Instance().After += ScheduleMember_After;//日程成员成功添加或被移除后的消息通知事件。
        }

        private void Schedule_After(ScheduleEntity schedule, CommonEventArgs eventArgs)
        {
            // The generic ScheduleEntity bus can raise other operation types as well; only
            // creation sends a notice, and it goes from the creator to the person in charge.
            if (eventArgs.EventOperationType.Equals(EventOperationType.Instance().Create()))
            {
                var uri = SiteUrls.Instance().ScheduleDetail(schedule.Id);
                // The name is HTML-encoded because the subject is HTML. The real URL sits in
                // data-href with a width of 580, which matches the width argument passed to Send.
                var scheduleLink = string.Format("<a href='javascript:;' data-href='{0}' class='pageslide notice-handle' data-page-width='580'>{1}</a>",
                    uri, HttpUtility.HtmlEncode(schedule.Name));
                var subject = string.Format("你已成为日程 {0} 的负责人。", scheduleLink);
                noticeService.Send(schedule.UserCreated, schedule.UserInCharge, subject, uri, 580, schedule.Id, TenantTypeIds.Instance().Schedule());
            }
        }

        private void ScheduleUpdate_After(ScheduleEntity schedule, ScheduleUpdateEventArgs eventArgs)
        {
            string subject_all = string.Empty;
            var uri = SiteUrls.Instance().ScheduleDetail(schedule.Id);
            var scheduleLink = string.Format("<a href='javascript:;' data-href='{0}' class='pageslide notice-handle' data-page-width='580'>{1}</a>",
                    uri, HttpUtility.HtmlEncode(schedule.Name));
            string userInChargeLink;
            string subject_owner;
            // The new values are compared with the pre-update schedule. If the person in charge
            // changed, that user gets a personal notice and all members get a message naming them;
            // otherwise members are only told that the properties were updated.
            if (schedule.UserInCharge != eventArgs.OutdatedSchedule.UserInCharge)
            {
                userInChargeLink = string.Format("<a href='javascript:;' data-href='{0}' class='pageslide' data-page-width='580'>{1}</a>",
                    SiteUrls.Instance().UserProfile(schedule.UserInCharge), HttpUtility.HtmlEncode(UserContext.GetTrueNameByUserId(schedule.UserInCharge)));
                subject_all = string.Format("{0} 成为了日程 {1} 的负责人。", userInChargeLink, scheduleLink);
                subject_owner = string.Format("你已成为日程 {0} 的负责人。", scheduleLink);
                noticeService.Send(eventArgs.OperatorId, schedule.UserInCharge, subject_owner, uri, 580, schedule.Id, TenantTypeIds.Instance().Schedule());
            }
            else
            {
                subject_all = string.Format("日程 {0} 的属性信息已经更新。", scheduleLink);
            }

            // Members are fetched after the update, so the current membership, not the earlier
            // one, receives subject_all.
            var memberIds = scheduleService.GetScheduleMemberIds(schedule.Id);
            noticeService.BatchSend(eventArgs.OperatorId, memberIds, subject_all, uri, 580);
        }

        private void ScheduleDelete_After(ScheduleEntity schedule, ScheduleDeleteEventArgs eventArgs)
        {
            var uri = SiteUrls.Instance().ScheduleDetail(schedule.Id);
            // No anchor is built here, only the encoded name. Recipients come from
            // OutdatedMemberIds rather than from a lookup by schedule ID.
            var subject = string.Format("日程 {0} 已被删除。", HttpUtility.HtmlEncode(schedule.Name));
            noticeService.BatchSend(eventArgs.OperatorId, eventArgs.OutdatedMemberIds, subject, uri, 580);
        }

        private void ScheduleMember_After(ScheduleMember member, CommonEventArgs eventArgs)
        {
            // The member event carries only ScheduleId, so the schedule is loaded to build the
            // link and to compare the member with its person in charge.
            var schedule = scheduleService.GetSchedule(member.ScheduleId);
            var subject = string.Empty;
            var uri = SiteUrls.Instance().ScheduleDetail(schedule.Id);
            var scheduleLink = string.Format("<a href='javascript:;' data-href='{0}' class='pageslide notice-handle' data-page-width='580'>{1}</a>",
                    uri, HttpUtility.HtmlEncode(schedule.Name));
            // Operation types other than Create and Delete fall through both branches and send
            // nothing.
            if (eventArgs.EventOperationType.Equals(EventOperationType.Instance().Create()))
            {
                subject = string.Format("你已成为日程 {0} 的一员。", scheduleLink);
                if (member.UserId == schedule.UserInCharge)
                {
                    return; // 如果成员是日程的负责人，则已经发送过消息，无需重复发送。
                }
                noticeService.Send(eventArgs.OperatorId, member.UserId, subject, uri, 580, schedule.Id,TenantTypeIds.Instance().Schedule());
            }
            else if (eventArgs.EventOperationType.Equals(EventOperationType.Instance().Delete()))
            {
                subject = string.Format("你已从日程 {0} 中被移出。", scheduleLink);
                noticeService.Send(eventArgs.OperatorId, member.UserId, subject, uri, 580,schedule.Id, TenantTypeIds.Instance().Schedule());
            }
        }
    }
}
