using System;
using Brivivel.Caching;
using Brivivel.Core.Components.Teams;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Group.Models
{
    /// <summary>
    /// A group: a Team (name, logo, description, public) with its join method and the user in
    /// charge; its members are Core's UserInTeam rows with TenantTypeId "Group".
    /// </summary>
    [Serializable]
    [CacheSetting(true)]
    [TableName("Group")]
    [PrimaryKey("Id", autoIncrement = false)]
    public class GroupEntity : Team
    {
        public JoinMethod JoinMethod { get; set; }
        public long UserInCharge { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime DateModified { get; set; }
    }
}
