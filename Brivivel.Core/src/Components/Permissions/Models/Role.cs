using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Permissions.Models
{
    /// <summary>
    /// 规定系统的角色列表
    /// 
    /// 角色是权限的承载者
    ///  A.系统中角色，是权限的承载者。
    ///  B.系统中的用户在一组角色中，因此，用户所获得的权限，
    ///    间接的来源于角色的权限设定。
    ///  C.角色分为：系统内置角色、自定义角色、用户对应角色（用户在用户角色上的占位）
    ///  D.角色有三个层级，全局角色、应用范围、数据范围
    ///  E.全局角色：可以是预留的角色，如管理员，也可以是自由定义的角色。主要作为应用范围的默认值存在
    ///  F.应用范围：应用范围可以理解为将角色的应用范围限定在某个应用中。比如：新建文章——创建者角色默认至少拥有对文章的编辑权限，
    ///  系统中有许多应用，可以是WIKI、可以是会话、可以是档案、可以是PERSON空间。所以，创建者角色也必须独立的限定在编辑WIKI的权限范围中。
    ///  G.数据范围：数据范围为在应用范围上更细化到某个用户、权限、或角色。比如：一个用户可以拥有查看所有WIKI的权限，
    ///  但是如果他仅仅创建一篇文章，那么他需要在这篇文章上拥有一个创建者角色。系统会自动将他纳入这个角色的数据范围中，
    ///  同时会包含文章
    /// </summary>
    [Serializable]
    [TableName("Roles")]
    [PrimaryKey("RoleName", autoIncrement = false)]
    [CacheSetting(true, ExpirationPolicy = EntityCacheExpirationPolicies.ByConfig)]
    public class Role : IEntity
    {
        /// <summary>
        /// 角色名
        /// </summary>
        public string RoleName { get; set; }

        /// <summary>
        /// 角色展示名
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// 指示是否为内置角色
        /// </summary>
        public bool IsBuiltIn { get; set; }

        /// <summary>
        /// 是否与用户绑定
        /// 如果是，那么这个角色的创建和用户绑定，
        /// 将来用户加入角色和离开角色，都将自动将此角色应用到
        /// 适当的数据范围上。
        /// </summary>
        public bool ConnectToUser { get; set; }

        /// <summary>
        /// 如果不是全局角色，该项指定了此角色的应用范围。
        /// </summary>
        public int ApplicationId { get; set; }

        /// <summary>
        /// RoleName is both primary key and EntityId and is never generated. UserInRole and
        /// PermissionInRole store RoleName as text, so renaming a role changes its identity and
        /// leaves those rows holding the old name.
        /// </summary>
        object IEntity.EntityId
        {
            get { return RoleName; }
        }
    }
}
