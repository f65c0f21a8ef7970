/*
 * Sends reminders from a background thread when their time arrives. StartThread loads staged
 * reminders into a shared concurrent queue and then starts the thread. The thread takes one
 * reminder at a time and loops until its send time, DateRemind minus Ahead minutes in UTC, has
 * passed. It then sends the reminder, and if the period is above None it moves the reminder to its
 * next period. Reset reloads the queue and sets _interruptWaiting, which makes the thread drop the
 * reminder it is waiting on.
 */
using System.Threading;
using Brivivel.Core.Hubs;
using Brivivel.Environment;
using Brivivel.Logging;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Brivivel.Core.Components.Reminder
{
    public static class InstantReminder
    {
        private static ReminderService reminderService = DIContainer.Resolve<ReminderService>();

        private static Thread _thread;

        public static void StartThread()
        {
            _initialize();
            _thread = new Thread(_remind);
            _thread.Name = "ReminderTimer";
            _thread.Start();
        }

        public static void Reset(Reminder reminder)
        {
            _initialize();
            // Setting the flag ends the inner wait loop in _remind, so the reminder being waited
            // on is dropped and the thread dequeues from the reloaded queue instead.
            _interruptWaiting = true;
        }

        private static void _initialize()
        {
            //加载状态为非通知的提醒
            var reminders = reminderService.GetStagedReminders(10);
            if (reminders != null && reminders.Any())
            {
                // Replaces the whole queue instead of appending to it; _remind reads the field on
                // every pass and so sees the new queue. If no staged reminders are found, the old
                // queue stays in place.
                _reminderQueue = new ConcurrentQueue<Reminder>(reminders);
            }
        }

        private static void _remind()
        {
        Start:
            while (true)
            {
                //循环读取_reminderQueue中的提醒信息
                if (_reminderQueue.Count == 0)
                {
                    Thread.Sleep(200);
                    continue;
                }

                _logQueue();

                Reminder reminder = new Reminder();
                // The dequeue can still fail if the queue was replaced or emptied after the count
                // check; in that case the loop starts over.
                if (!_reminderQueue.TryDequeue(out reminder))
                {
                    continue;
                }

                // The flag is cleared before waiting so that a Reset made earlier does not cancel
                // this reminder.
                _interruptWaiting = false;
                while (!_interruptWaiting)
                {
                    //等待至指定时间发送
                    if (reminder.DateRemind.AddMinutes(-(int)reminder.Ahead) <= DateTime.UtcNow)
                    {
                        MessageCenterMessenger.SendReminderToUser(reminder);
                        //若为不重复，发送完毕后，下一轮循环，从队列里读取提醒信息
                        if (reminder.Period <= ReminderPeriod.None)
                        {
                            goto Start;
                        }

                        //若为重复，将信息推入数据库
                        reminderService.UpdateToNextPeriod(reminder, false);
                        goto Start;
                    }
                }
            }
        }

        private static void _logQueue()
        {
            if (_reminderQueue != null && _reminderQueue.Any())
            {
                foreach (var item in _reminderQueue)
                {
                    LoggerFactory.GetLogger().Debug(string.Format("\r\n{0}:Id-{1};TenantId-{2};TenantTypeId-{3};ReminderTime-{4};\r\n",
                    DateTime.Now.ToString("MM-dd HH:mm:ss"), item.Id, item.ObjectId, item.TenantTypeId, item.DateRemind.AddMinutes(-(int)item.Ahead).ToLocalTime()
                    ));
                }
            }
        }

        /// <summary>
        /// Initialized at declaration, so _remind never finds the queue null, even when _initialize
        /// loads nothing.
        /// </summary>
        private static ConcurrentQueue<Reminder> _reminderQueue = new ConcurrentQueue<Reminder>();

        private static bool _interruptWaiting = false;
    }
}
