using System;
using Brivivel.Database.PetaPoco;
using Brivivel.Caching;
using Brivivel.Core.Components.Teams;

namespace Brivivel.Core.Components.Discussions
{
    /// <summary>
    /// 讨论组。
    /// </summary>
    [PrimaryKey("Id", autoIncrement = false)]
    [CacheSetting(true)]
    [TableName("Discussion")]
    [Serializable]
    public class Discussion : Team
    {
    }
}
