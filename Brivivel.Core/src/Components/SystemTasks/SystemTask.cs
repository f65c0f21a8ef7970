using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.SystemTasks
{
    /// <summary>
    /// A background task: the ITask class it runs, its cron rule and its last run.
    /// </summary>
    [Serializable]
    [PrimaryKey("Id", autoIncrement = true)]
    [CacheSetting(false)]
    [TableName("SystemTask")]
    public class SystemTask : IEntity
    {
        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Quartz cron expression: seconds minutes hours day month dayofweek.
        /// </summary>
        public string TaskRule { get; set; }

        /// <summary>
        /// Assembly-qualified name of the ITask class.
        /// </summary>
        public string ClassType { get; set; }

        public bool Enabled { get; set; }

        public bool RunAtRestart { get; set; }

        public RunAtServer RunAtServer { get; set; }

        public bool IsRunning { get; set; }

        public DateTime? LastStart { get; set; }

        public DateTime? LastEnd { get; set; }

        public DateTime? NextStart { get; set; }

        [Ignore]
        public object EntityId
        {
            get { return Id; }
        }
    }
}
