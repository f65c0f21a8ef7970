/*
 * Keeps task reminders in step with task events. When a task is deleted or finished, its reminders
 * are removed. When its start date changes, each member's existing reminder is moved to the new
 * start date. Both services are settable properties and have to be assigned before events fire.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Reminder;
using Brivivel.Core.TenantTypes;
using Brivivel.Events;
using Brivivel.Task.Extensions;
using Brivivel.Task.Models;
using Brivivel.Task.Services;
using System;

namespace Brivivel.Task.EventModules
{
    /// <summary>
    /// 任务开始日期变更 修改提醒时间；任务删除或完成 删除提醒
    /// </summary>
    public class TaskReminderEventModule:IEventModule
    {
         public TaskService taskService { get; set; }
         public ReminderService reminderService { get; set; }

         public void RegisterEventHandler()
         {
             EventBus<TaskEntity>.Instance().After += _afterTask;
             EventBus<TaskEntity, TaskUpdateDateToStartEventArgs>.Instance().After += _afterTaskUpdateDateToStart;
         }

         private void _afterTask(TaskEntity task, CommonEventArgs eventArgs)
         {
             // Only Delete and FinishTask remove the reminders. Other operations on this bus leave
             // them unchanged.
             if (eventArgs.EventOperationType.Equals(EventOperationType.Instance().Delete())
                 || eventArgs.EventOperationType.Equals(EventOperationType.Instance().FinishTask()))
             {
                 this.reminderService.Delete(task.Id, TenantTypeIds.Instance().Task());
             }
         }

        private void _afterTaskUpdateDateToStart(TaskEntity task, TaskUpdateDateToStartEventArgs eventArgs)
        {
            //获取任务成员id
            var memIds = this.taskService.GetMemberIds(task.Id);
            // A null member list skips the update entirely.
            if (memIds != null)
            {
                foreach (var mem in memIds)
                {
                    var remind = reminderService.Get(mem, task.Id, TenantTypeIds.Instance().Task());
                    // Members with no existing reminder are skipped. No new reminder is created,
                    // and the reminder time is set directly to DateToStart.
                    if (remind != null)
                    {
                        remind.DateRemind = task.DateToStart;
                        reminderService.Update(remind);
                    }
                }
            }

        }
    }
}
