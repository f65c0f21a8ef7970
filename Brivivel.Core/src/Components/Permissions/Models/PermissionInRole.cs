/*
 * Maps one row of the PermissionInRole table, which grants the permission item named by
 * PermissionItemKey to the role named by RoleName for one referenced entity, identified by
 * ReferenceId together with ReferenceTenantTypeId. Id is the auto-incremented primary key, and
 * entities are cached.
 */
using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;
using Brivivel.Environment;
using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Permissions.Models
{
    /// <summary>
    /// 角色拥有权限计算类。
    /// 角色拥有的权限可由此表中的权限继承构成
    /// </summary>
    [Serializable]
    [TableName("PermissionInRole")]
    [PrimaryKey("Id", autoIncrement = true)]
    [CacheSetting(true)]
    public class PermissionInRole : IEntity
    {
        /// <summary>
        /// id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 权限项ID
        /// </summary>
        public string PermissionItemKey { get; set; }

        /// <summary>
        /// 角色名
        /// </summary>
        public string RoleName { get; set; }

        /// <summary>
        /// 引用的实体ID
        /// </summary>
        public long ReferenceId { get; set; }

        /// <summary>
        /// 引用者租户类型ID
        /// </summary>
        public string ReferenceTenantTypeId { get; set; }

        /// <summary>
        /// Id serves as the entity key for caching and persistence.
        /// </summary>
        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
