/*
 * Create, update and delete write through the repository, then raise an after-event on the
 * Reminder event bus with the user id, and then ask InstantReminder to reload. Before each save,
 * DateNextRemind is recomputed in UTC as DateRemind minus the Ahead minutes, so the staged query
 * can find the reminder. NextPeriod moves recurring reminders forward one period per step, both
 * when a date is adjusted past now and after a reminder has fired. A failed reload is logged and
 * not thrown, so the database change stays in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brivivel.Core.Components.Reminder.Repositories;
using Brivivel.Database.Paging;
using Brivivel.Events;
using Brivivel.Logging;

namespace Brivivel.Core.Components.Reminder
{
    /// <summary>
    /// 提醒业务逻辑。提醒在 DateRemind 之前 Ahead 分钟（即 DateNextRemind）发出；重复的提醒发出后
    /// 移到下一周期。提醒变动后 InstantReminder 重新加载待发的提醒。
    /// </summary>
    public class ReminderService
    {
        /// <summary>
        /// Created directly rather than injected, so each service instance has its own repository.
        /// </summary>
        private IReminderRepository reminderRepository = new ReminderRepository();

        public void Create(Reminder reminder)
        {
            // New reminders always start effective; the staged query returns only effective
            // reminders.
            reminder.IsEffective = true;
            // This must run before Insert so that the stored row already carries DateNextRemind.
            UpdateDateNextRemind(reminder);
            reminderRepository.Insert(reminder);
            EventBus<Reminder>.Instance().OnAfter(reminder, new CommonEventArgs(EventOperationType.Instance().Create(), reminder.UserId));
            ResetInstantReminder(reminder);
        }

        public void Update(Reminder reminder)
        {
            UpdateDateNextRemind(reminder);
            reminderRepository.Update(reminder);
            EventBus<Reminder>.Instance().OnAfter(reminder, new CommonEventArgs(EventOperationType.Instance().Update(), reminder.UserId));
            ResetInstantReminder(reminder);
        }

        public void Delete(Reminder reminder)
        {
            // A null reminder is ignored, so the result of a Get that found nothing can be passed
            // in.
            if (reminder == null)
            {
                return;
            }
            reminderRepository.Delete(reminder);
            EventBus<Reminder>.Instance().OnAfter(reminder, new CommonEventArgs(EventOperationType.Instance().Delete(), reminder.UserId));
            ResetInstantReminder(reminder);
        }

        /// <summary>
        /// 删除对象（租户）的所有提醒
        /// </summary>
        public void Delete(long tenantId, string tenantTypeId)
        {
            // The tenant's reminders are copied with ToList first. Each one then goes through
            // Delete, so each raises its own event and reload.
            foreach (var reminder in reminderRepository.GetTenantReminders(tenantId, tenantTypeId).ToList())
            {
                Delete(reminder);
            }
        }

        public Reminder Get(long reminderId)
        {
            return reminderRepository.Get(reminderId);
        }

        /// <summary>
        /// 获取用户对某对象设置的提醒
        /// </summary>
        public Reminder Get(long userId, long objectId, string tenantTypeId)
        {
            return reminderRepository.Get(userId, objectId, tenantTypeId);
        }

        /// <summary>
        /// 获取最近待发出的提醒（最早的在前）
        /// </summary>
        /// <param name="later">最多获取的数量</param>
        public IEnumerable<Reminder> GetStagedReminders(int later)
        {
            return reminderRepository.GetStagedReminders(later);
        }

        /// <summary>
        /// 获取对象（租户）的所有提醒
        /// </summary>
        public IEnumerable<Reminder> GetTenantReminders(long tenantId, string tenantTypeId)
        {
            return reminderRepository.GetTenantReminders(tenantId, tenantTypeId);
        }

        public PagingDataSet<Reminder> GetUserReminders(long userId, int pageSize, int pageIndex)
        {
            return reminderRepository.GetUserReminders(userId, pageSize, pageIndex);
        }

        /// <summary>
        /// 重复的提醒：把提醒日期按周期推到现在之后的第一次；不重复的原样返回
        /// </summary>
        public DateTime AdjustingDateRemind(DateTime dateRemind, ReminderPeriod period)
        {
            if (period == ReminderPeriod.None)
            {
                return dateRemind;
            }
            // Now is taken in the same kind as the input: a local date is compared with local
            // time, any other date with UTC. For example, a weekly reminder dated ten days ago
            // steps forward 7 days (still past) and 7 more, landing four days ahead. A date
            // exactly equal to now is kept.
            DateTime now = dateRemind.Kind == DateTimeKind.Local ? DateTime.Now : DateTime.UtcNow;
            while (dateRemind < now)
            {
                dateRemind = NextPeriod(dateRemind, period);
            }
            return dateRemind;
        }

        /// <summary>
        /// 由提醒日期与提前量计算下次发出的时间（不保存）
        /// </summary>
        public void UpdateDateNextRemind(Reminder reminder)
        {
            // With no advance setting, DateNextRemind is null, which keeps the reminder out of the
            // staged query.
            if (reminder.Ahead == ReminderType.None)
            {
                reminder.DateNextRemind = null;
                return;
            }
            // Local dates are converted to UTC; others are used as they are. For example,
            // DateRemind 10:00 UTC with an Ahead worth 30 minutes gives DateNextRemind 09:30 UTC.
            DateTime dateRemind = reminder.DateRemind.Kind == DateTimeKind.Local ? reminder.DateRemind.ToUniversalTime() : reminder.DateRemind;
            reminder.DateNextRemind = dateRemind.AddMinutes(-(int)reminder.Ahead);
        }

        /// <summary>
        /// 重复的提醒发出后移到下一周期并保存
        /// </summary>
        /// <param name="isReset">是否让 InstantReminder 重新加载待发的提醒</param>
        public void UpdateToNextPeriod(Reminder reminder, bool isReset)
        {
            // A reminder that does not repeat is neither changed nor saved.
            if (reminder.Period == ReminderPeriod.None)
            {
                return;
            }
            // Only one period is added, even if the new date is still in the past;
            // AdjustingDateRemind is the method that loops until the date is in the future.
            reminder.DateRemind = NextPeriod(reminder.DateRemind, reminder.Period);
            UpdateDateNextRemind(reminder);
            reminderRepository.Update(reminder);
            // With false, the saved change is not passed on to InstantReminder.
            if (isReset)
            {
                ResetInstantReminder(reminder);
            }
        }

        /// <summary>
        /// Month and year steps use AddMonths and AddYears, which clamp to the last valid day: 31
        /// January plus a month gives 28 or 29 February, and later steps keep that day. An
        /// unrecognised period returns the date unchanged.
        /// </summary>
        private static DateTime NextPeriod(DateTime date, ReminderPeriod period)
        {
            switch (period)
            {
                case ReminderPeriod.Day:
                    return date.AddDays(1);
                case ReminderPeriod.Week:
                    return date.AddDays(7);
                case ReminderPeriod.Month:
                    return date.AddMonths(1);
                case ReminderPeriod.Year:
                    return date.AddYears(1);
                default:
                    return date;
            }
        }

        private static void ResetInstantReminder(Reminder reminder)
        {
            try
            {
                InstantReminder.Reset(reminder);
            }
            catch (Exception e)
            {
                // Without the application's container the reminder thread is not there to reload.
                LoggerFactory.GetLogger().Error(e, "提醒队列未重新加载");
            }
        }
    }
}
