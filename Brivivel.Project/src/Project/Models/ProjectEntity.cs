/*
 * Maps a row of the Project table onto a team type. The row is keyed by an Id that the database
 * does not generate. The type adds progress, status, the ids of the creator, last modifier and
 * user in charge, and start, deadline and audit dates; DateFinished is the only nullable date.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Brivivel.Caching;
using Brivivel.Core.Components.Teams;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Project.Models
{
    [Serializable]
    [CacheSetting(true)]
    [TableName("Project")]
    [PrimaryKey("Id", autoIncrement = false)]
    public class ProjectEntity : Team
    {
        public int Progress { get; set; }
        public ProjectStatus Status { get; set; }
        public long UserInCharge { get; set; }
        public long UserCreated { get; set; }
        public long UserModified { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime DateModified { get; set; }
        public DateTime DateStarted { get; set; }
        public DateTime? DateFinished { get; set; }
        public DateTime DateToFinish { get; set; }

        /// <summary>
        /// Returns a shallow copy through MemberwiseClone, so any reference-typed members are
        /// shared between the copy and the original.
        /// </summary>
        public ProjectEntity Clone()
        {
            return this.MemberwiseClone() as ProjectEntity;
        }
    }
    
}
