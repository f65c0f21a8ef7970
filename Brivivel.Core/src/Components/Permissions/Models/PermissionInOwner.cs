using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;
using Brivivel.Environment;
using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Permissions.Models
{
    /// <summary>
    /// 租户拥有权限计算类。
    /// 租户拥有的权限，可由此表中的权限继承构成
    /// </summary>
    [Serializable]
    [TableName("PermissionInOwner")]
    [PrimaryKey("Id", autoIncrement = true)]
    [CacheSetting(true)]
    public class PermissionInOwner : IEntity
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
        /// 所有者Id
        /// </summary>
        public long OwnerId { get; set; }

        /// <summary>
        /// 所有者租户类型Id
        /// 不严格要求必须和所有者实体相吻合，因为所有者是个抽象概念
        /// 因为当前系统并未规整到统一的租户模式，因此，所有者和引用各有一个租户类型的字段
        /// </summary>
        public string OwnerTenantTypeId { get; set; }

        /// <summary>
        /// 引用的实体ID
        /// </summary>
        public long ReferenceId { get; set; }

        /// <summary>
        /// 引用者租户类型ID
        /// 不严格要求必须和引用者实体相吻合，因为引用者是个抽象概念
        /// 因为当前系统并未规整到统一的租户模式，因此，所有者和引用各有一个租户类型的字段
        /// </summary>
        public string ReferenceTenantTypeId { get; set; }

        /// <summary>
        /// Explicitly implemented, so EntityId is reachable only through IEntity. Identity is the
        /// database-assigned Id, not the owner/reference pair; PetaPoco sets Id on insert, so
        /// before that it reads 0.
        /// </summary>
        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
