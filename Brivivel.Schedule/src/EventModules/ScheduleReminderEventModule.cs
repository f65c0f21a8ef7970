/*
 * Keeps reminders in step with schedules. When an update moves the start time, each reminder
 * attached to the schedule gets a new remind date. When a schedule is deleted, all of its
 * reminders are removed. ReminderService is resolved from the container on each call rather than
 * injected.
 */
using Brivivel.Core.Components.Reminder;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;
using Brivivel.Environment;
using Brivivel.Events;
using Brivivel.Schedule.Extensions;
using Brivivel.Schedule.Models;
using System.Web;

namespace Brivivel.Schedule.EventModules
{
    public class ScheduleReminderEventModule : IEventModule
    {
        public void RegisterEventHandler()
        {
            EventBus<ScheduleEntity, ScheduleUpdateEventArgs>.Instance().After += _scheduleUpdateAfter;
            EventBus<ScheduleEntity, ScheduleDeleteEventArgs>.Instance().After += _scheduleDelete_After;
        }

        /// <summary>
        /// 日程更新后，如果时间发生变化，则调整提醒信息。
        /// </summary>
        private void _scheduleUpdateAfter(ScheduleEntity schedule, ScheduleUpdateEventArgs eventArgs)
        {
            // Only a change of start time matters here; edits to any other field leave reminders
            // untouched.
            if(schedule.DateTimeStart != eventArgs.OutdatedSchedule.DateTimeStart)
            {
                var reminderService = DIContainer.Resolve<ReminderService>();
                var reminders = reminderService.GetTenantReminders(schedule.Id, TenantTypeIds.Instance().Schedule());
                if(reminders != null)
                {
                    // For repeating schedules, the date is recomputed from the new start and each
                    // reminder's Period, and the next remind date is refreshed before saving.
                    // One-off schedules simply remind at the new start time.
                    if(schedule.IsRepeat)
                    {
                        foreach(var reminder in reminders)
                        {
                            reminder.DateRemind = reminderService.AdjustingDateRemind(schedule.DateTimeStart, reminder.Period);
                            reminderService.UpdateDateNextRemind(reminder);
                            reminderService.Update(reminder);
                        }
                    }
                    else
                    {
                        foreach (var reminder in reminders)
                        {
                            reminder.DateRemind = schedule.DateTimeStart;
                            reminderService.Update(reminder);
                        }
                    }
                }
            }
        }

        private void _scheduleDelete_After(ScheduleEntity schedule, ScheduleDeleteEventArgs eventArgs)
        {
            var reminderService = DIContainer.Resolve<ReminderService>();
            // Reminders are matched by schedule ID together with the Schedule tenant type.
            reminderService.Delete(schedule.Id, TenantTypeIds.Instance().Schedule());
        }
    }
}
