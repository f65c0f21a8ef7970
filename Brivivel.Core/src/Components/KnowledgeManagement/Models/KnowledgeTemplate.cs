using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.KnowledgeManagement.Models
{
    /// <summary>
    /// A reusable HTML body for new wiki pages; the cache setting has no area, so it uses no
    /// area-version invalidation.
    /// </summary>
    [Serializable]
    [TableName("KnowledgeTemplate")]
    [CacheSetting(true)]
    [PrimaryKey("Id", autoIncrement = true)]
    public class KnowledgeTemplate : IEntity
    {
        /// <summary>
        /// 获取知识模板的主键编号。
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 获取知识模板的名称。
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 获取知识模板的Html文本。
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// 获取知识模板的描述。
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 获取知识模板Logo的文件编号。
        /// </summary>
        public Nullable<long> Logo { get; set; }

        /// <summary>
        /// 获取知识模板是否可用。
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// 获取知识模板创建者编号。
        /// </summary>
        public long UserCreated { get; set; }

        /// <summary>
        /// 获取知识模板修改者编号。
        /// </summary>
        public long UserModified { get; set; }

        /// <summary>
        /// 获取知识模板创建日期。
        /// </summary>
        public DateTime DateCreated { get; set; }

        /// <summary>
        /// 获取知识模板修改日期。
        /// </summary>
        public DateTime DateModified { get; set; }


        /// <summary>
        /// Exposes Id as the entity key used by the repository and cache.
        /// </summary>
        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
