using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Permissions.Models
{
    /// <summary>
    /// 权限项目表
    /// --
    /// 在此项目中的权限除了有角色和租户的区分外
    /// 还有针对特定对象的判断，有些权限必须通过租户的
    /// 层端包含来进行区分和继承。
    /// 例如：知识库包含知识，知识包含附件和文章。
    /// 那么知识分为：知识库可否被查看，知识可否被查看，附件可否下载、文章是否被查看四类权限。
    /// 因此无论是角色还是租户，拥有知识库查看权限则自动拥有附件下载权限。
    /// 为定义满足上述对象继承结构的权限项，创建此权限项目表
    /// </summary>
    [Serializable]
    [TableName("PermissionItem")]
    [PrimaryKey("PermissionItemKey", autoIncrement = false)]
    [CacheSetting(true, ExpirationPolicy = EntityCacheExpirationPolicies.ByConfig)]
    public class PermissionItem : IEntity
    {        
        /// <summary>
        /// 权限项编码
        /// </summary>
        public string PermissionItemKey { get; set; }

        /// <summary>
        /// 权限应用分类Id
        /// 会话权限及文件库权限为相同分类，且无法进行用户权限设置
        /// </summary>
        public int ApplicationId { get; set; }

        /// <summary>
        /// 权限名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 分类
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// 权限描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 权限展示用序号
        /// </summary>
        public int DisplayOrder { get; set; }

        /// <summary>
        /// Identity is the PermissionItemKey string itself, never generated (autoIncrement =
        /// false), so it must be set before insert; a null key gives a null EntityId.
        /// PermissionInOwner and PermissionInRole refer to items by this same string.
        /// </summary>
        object IEntity.EntityId
        {
            get { return PermissionItemKey; }
        }
    }
}
