namespace Brivivel.Core.Components.SystemTasks
{
    public interface ITaskScheduler
    {
        /// <summary>
        /// 启动任务调度器
        /// </summary>
        void Start();

        /// <summary>
        /// 停止任务调度器
        /// </summary>
        void Stop();

        void Update(SystemTask task);

        /// <summary>
        /// 从新启动线程
        /// </summary>
        void ResumeAll();

        /// <summary>
        /// Tasks are addressed by an int Id, and Run takes the same id.
        /// </summary>
        SystemTask GetTask(int Id);

        void Run(int Id);

        /// <summary>
        /// Takes no task, unlike the repository's SaveTaskStatus.
        /// </summary>
        void SaveTaskStatus();
    }
}
