/*
 * Maps the row that places one knowledge item in one knowledge base. It holds the item's tenant
 * type, which tells a wiki from an attachment, the item's own permission-inheritance flag and a
 * hit counter. Events on this entity drive the point and KnowledgeCount handlers, and it is cached
 * in the KBId and KnowledgeId areas.
 */
using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.KnowledgeManagement.Models
{
    [Serializable]
    [TableName("KnowledgeInBase")]
    [CacheSetting(true, PropertyNamesOfArea = "KBId,KnowledgeId")]
    [PrimaryKey("Id", autoIncrement = true)]
    public class KnowledgeInBase : IEntity
    {
        /// <summary>
        /// 获取知识库内知识的主键编号。
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 获取知识库编号。
        /// </summary>
        public long KBId { get; set; }

        /// <summary>
        /// 获取知识编号。
        /// </summary>
        public long KnowledgeId { get; set; }

        /// <summary>
        /// 获取模板编号。
        /// </summary>
        public string TenantTypeId { get; set; }

        /// <summary>
        /// 获取知识是否继承权限。
        /// </summary>
        public bool InheritPermission { get; set; }

        /// <summary>
        /// 获取知识的点击次数。
        /// </summary>
        public int HitCount { get; set; }


        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
