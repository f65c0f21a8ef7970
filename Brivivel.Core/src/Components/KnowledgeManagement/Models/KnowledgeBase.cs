using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;
using Brivivel.Environment;

namespace Brivivel.Core.Components.KnowledgeManagement.Models
{
    /// <summary>
    /// A library node in a tree, linked by ParentId with Path and Depth; the cache area is keyed by
    /// Id, OwnerId and ParentId so list caches built on those fields can be invalidated.
    /// </summary>
    [Serializable]
    [TableName("KnowledgeBase")]
    [CacheSetting(true, PropertyNamesOfArea = "Id,OwnerId,ParentId")]
    [PrimaryKey("Id", autoIncrement = true)]
    public class KnowledgeBase : IEntity
    {
        /// <summary>
        /// 获取知识库编号。
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 获取知识库所属组织编号。
        /// </summary>
        public long OwnerId { get; set; }

        /// <summary>
        /// 获取知识库父级编号。
        /// </summary>
        public long ParentId { get; set; }

        /// <summary>
        /// 获取知识库路径。
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// 获取知识库深度。
        /// </summary>
        public int Depth { get; set; }
        /// <summary>
        /// 获取知识库类型编号。
        /// </summary>
        public string TenantTypeId { get; set; }


        /// <summary>
        /// 获取知识库名称。
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 获取知识库Logo的文件编号。
        /// </summary>
        public Nullable<long> Logo { get; set; }

        /// <summary>
        /// 获取知识库描述。
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 获取知识库是否继承权限。
        /// </summary>
        public bool InheritPermission { get; set; }

        /// <summary>
        /// 获取知识库是否系统预置。
        /// </summary>
        public bool IsBuiltIn { get; set; }

        /// <summary>
        /// 获取知识库创建者编号。
        /// </summary>
        public long UserCreated { get; set; }

        /// <summary>
        /// 获取知识库修改者编号。
        /// </summary>
        public long UserModified { get; set; }

        /// <summary>
        /// 获取知识库创建日期。
        /// </summary>
        public DateTime DateCreated { get; set; }

        /// <summary>
        /// 获取知识库修改日期。
        /// </summary>
        public DateTime DateModified { get; set; }    
        /// <summary>
        /// 克隆防止循环引用
        /// </summary>
        /// <returns></returns>
        public KnowledgeBase Clone()
        {
            // A shallow copy: the fields are all values or strings, so the copy shares nothing
            // that either side can change.
            return (KnowledgeBase)this.MemberwiseClone();
        }


        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
