using System;
using Brivivel.Caching;
using Brivivel.Core.Components.Teams;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Organizations
{
    /// <summary>
    /// 组织（公司或部门）：组织树中的一个节点。公司是 ParentId 为 0、Depth 为 0 的根节点。
    /// </summary>
    [Serializable]
    [PrimaryKey("Id", autoIncrement = true)]
    [CacheSetting(true, PropertyNamesOfArea = "ParentId")]
    [TableName("Organization")]
    public class Organization : Team
    {
        public Organization()
        {
            TenantTypeId = "Organization";
            Path = "/";
        }

        /// <summary>
        /// 上级组织Id，公司为 0。
        /// </summary>
        public long ParentId { get; set; }

        /// <summary>
        /// 深度，公司为 0。
        /// </summary>
        public int Depth { get; set; }

        /// <summary>
        /// 祖先组织Id，以 "/" 分隔并以 "/" 结尾，例如 "/1/5/"；不含自身Id。
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// 负责人的用户Id。
        /// </summary>
        public long? UserInCharge { get; set; }

        /// <summary>
        /// 是否为存放离职员工的组织。
        /// </summary>
        public bool IsLeaved { get; set; }

        /// <summary>
        /// 浅拷贝，用于编辑时不改动缓存中的对象。
        /// </summary>
        public Organization Clone()
        {
            return MemberwiseClone() as Organization;
        }
    }
}
