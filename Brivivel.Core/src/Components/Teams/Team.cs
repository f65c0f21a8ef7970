using System;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Teams
{
    /// <summary>
    /// 团队。
    /// </summary>
    [Serializable]
    public abstract class Team : IEntity
    {
        /// <summary>
        /// 获取或设置团队ID。
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 获取或设置名称。
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// 获取或设置Logo。
        /// </summary>
        public long? Logo { get; set; }

        /// <summary>
        /// 获取或设置描述。
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 获取或设置是否公开。
        /// </summary>
        public bool IsPublic { get; set; }

        /// <summary>
        /// 获取或设置租户类型ID。
        /// </summary>
        [Ignore]
        public string TenantTypeId { get; set; }

        #region IEntity 成员

        /// <summary>
        /// 获取实体Id。
        /// </summary>
        [Ignore]
        public object EntityId
        {
            // EntityId exposes the long Id as an object for generic entity code; it is ignored for
            // persistence because Id already maps to the column.
            get { return this.Id; }
        }

        #endregion
    }
}
