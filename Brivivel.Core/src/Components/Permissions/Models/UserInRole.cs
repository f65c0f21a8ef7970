/*
 * Maps one user-to-role membership row, linking UserId to a role by RoleName. Id is an
 * auto-incremented key, and the cache setting groups cached rows by UserId.
 */
using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Permissions.Models
{
    /// <summary>
    /// 角色-用户对应关系
    /// </summary>
    [Serializable]
    [TableName("UserInRole")]
    [PrimaryKey("Id", autoIncrement = true)]
    [CacheSetting(true,PropertyNamesOfArea= "UserId")]
    public class UserInRole : IEntity
    {
        /// <summary>
        /// id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 用户Id
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 角色名
        /// </summary>
        public string RoleName { get; set; }

        /// <summary>
        /// The surrogate Id, not the UserId and RoleName pair, is the entity key.
        /// </summary>
        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
