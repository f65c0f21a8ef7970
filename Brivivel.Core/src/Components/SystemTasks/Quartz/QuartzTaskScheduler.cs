/*
 * Start loads the tasks that are enabled and belong to this server role. It registers each one
 * with Quartz as a job keyed by its Id, with a cron trigger from TaskRule, and then starts the
 * scheduler. When a trigger fires, QuartzTaskJob gets the scheduler from TaskSchedulerFactory and
 * calls Run. Run creates the task's ITask type by name, executes it, and saves the running flag
 * and the start, end and next run times through SystemTaskService. The tasks dictionary holds the
 * scheduled tasks by Id for both scheduling and runs. Until Start is called, Update and ResumeAll
 * do nothing.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Brivivel.Logging;
using Quartz;
using Quartz.Impl;

namespace Brivivel.Core.Components.SystemTasks.Quartz
{
    /// <summary>
    /// Runs the enabled system tasks at the times of their cron rules on Quartz, and keeps each
    /// task's last and next run in its row.
    /// </summary>
    public class QuartzTaskScheduler : ITaskScheduler
    {
        private readonly SystemTaskService systemTaskService;
        private readonly RunAtServer runAtServer;
        /// <summary>
        /// Holds only the tasks accepted by Start or Update; GetTask falls back to
        /// SystemTaskService for any others.
        /// </summary>
        private readonly ConcurrentDictionary<int, SystemTask> tasks = new ConcurrentDictionary<int, SystemTask>();
        private IScheduler scheduler;

        public QuartzTaskScheduler()
            : this(RunAtServer.Master)
        {
        }

        public QuartzTaskScheduler(RunAtServer runAtServer)
            : this(runAtServer, new SystemTaskService())
        {
        }

        public QuartzTaskScheduler(RunAtServer runAtServer, SystemTaskService systemTaskService)
        {
            this.runAtServer = runAtServer;
            this.systemTaskService = systemTaskService;
        }

        public void Start()
        {
            // A second Start while the scheduler exists does nothing; after Stop the field is
            // null, and Start builds a new scheduler.
            if (scheduler != null)
            {
                return;
            }
            scheduler = new StdSchedulerFactory().GetScheduler().Result;
            foreach (var task in systemTaskService.GetAll().Where(n => n.Enabled && n.RunAtServer == runAtServer))
            {
                tasks[task.Id] = task;
                Schedule(task);
                // RunAtRestart tasks run synchronously inside Start, before the scheduler itself
                // starts, so each such run delays the start of all others.
                if (task.RunAtRestart)
                {
                    Run(task);
                }
            }
            scheduler.Start().Wait();
        }

        public void Stop()
        {
            if (scheduler != null)
            {
                // Shutdown(true) waits for running jobs to finish before the field is cleared.
                scheduler.Shutdown(true).Wait();
                scheduler = null;
            }
        }

        public void Update(SystemTask task)
        {
            if (scheduler == null)
            {
                return;
            }
            // The old job is deleted first because Schedule registers a job under the same key.
            // The task is rescheduled only if it still qualifies, so disabling a task or moving it
            // to another server role simply drops it.
            scheduler.DeleteJob(new JobKey(task.Id.ToString())).Wait();
            SystemTask removed;
            tasks.TryRemove(task.Id, out removed);
            if (task.Enabled && task.RunAtServer == runAtServer)
            {
                tasks[task.Id] = task;
                Schedule(task);
            }
        }

        public void ResumeAll()
        {
            if (scheduler != null)
            {
                scheduler.ResumeAll().Wait();
            }
        }

        public SystemTask GetTask(int Id)
        {
            SystemTask task;
            // Tasks not scheduled here, such as disabled ones, are read from SystemTaskService, so
            // Run(Id) can still start them by hand.
            return tasks.TryGetValue(Id, out task) ? task : systemTaskService.Get(Id);
        }

        public void Run(int Id)
        {
            var task = GetTask(Id);
            if (task != null)
            {
                Run(task);
            }
        }

        public void SaveTaskStatus()
        {
            // Saves the in-memory state of every scheduled task through SystemTaskService.
            foreach (var task in tasks.Values)
            {
                systemTaskService.SaveTaskStatus(task);
            }
        }

        private void Schedule(SystemTask task)
        {
            // The job carries only the task Id, so the task is looked up again each time the job
            // fires, and the object that Update stored is the one that runs.
            IJobDetail job = JobBuilder.Create<QuartzTaskJob>().WithIdentity(task.Id.ToString()).UsingJobData("TaskId", task.Id).Build();
            ITrigger trigger = TriggerBuilder.Create().WithCronSchedule(task.TaskRule).Build();
            // ScheduleJob returns the first fire time, which is stored as local time in NextStart
            // and saved right away.
            DateTimeOffset next = scheduler.ScheduleJob(job, trigger).Result;
            task.NextStart = next.LocalDateTime;
            systemTaskService.SaveTaskStatus(task);
        }

        /// <summary>
        /// Runs the task's ITask now and writes its start, end and running state.
        /// </summary>
        internal void Run(SystemTask task)
        {
            // An unresolvable ClassType throws here, before IsRunning is set, so nothing is saved
            // in that case.
            ITask instance = (ITask)Activator.CreateInstance(Type.GetType(task.ClassType, true));
            task.IsRunning = true;
            task.LastStart = DateTime.Now;
            systemTaskService.SaveTaskStatus(task);
            // The finally block clears IsRunning and records the end time even when Execute
            // throws; the exception still reaches the caller.
            try
            {
                instance.Execute(task);
            }
            finally
            {
                task.IsRunning = false;
                task.LastEnd = DateTime.Now;
                if (scheduler != null)
                {
                    // With the scheduler stopped, NextStart is left as it is. When the job has no
                    // trigger, as in a manual run of an unscheduled task, NextStart becomes null.
                    ITrigger trigger = scheduler.GetTriggersOfJob(new JobKey(task.Id.ToString())).Result.FirstOrDefault();
                    DateTimeOffset? next = trigger == null ? null : trigger.GetNextFireTimeUtc();
                    task.NextStart = next.HasValue ? next.Value.LocalDateTime : (DateTime?)null;
                }
                systemTaskService.SaveTaskStatus(task);
            }
        }
    }

    /// <summary>
    /// The Quartz job of a system task: runs it through the scheduler that TaskSchedulerFactory
    /// gives.
    /// </summary>
    [DisallowConcurrentExecution]
    public class QuartzTaskJob : IJob
    {
        public Task Execute(IJobExecutionContext context)
        {
            // Because of DisallowConcurrentExecution, Quartz does not start this job again while a
            // run of the same key is still going.
            int id = context.JobDetail.JobDataMap.GetInt("TaskId");
            try
            {
                // Failures are logged here and not rethrown, so Quartz sees the job as completed.
                TaskSchedulerFactory.GetScheduler().Run(id);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error(ex, "任务[" + id + "]运行失败");
            }
            // The work has already finished synchronously, so a completed task is returned.
            return Task.FromResult(0);
        }
    }
}
