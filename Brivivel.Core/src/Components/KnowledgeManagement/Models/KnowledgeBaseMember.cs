/*
 * Maps one membership row that holds a user's manager and expert flags in one knowledge base,
 * cached in the KBId area. KnowledgeBaseMemberRepository keeps one row per library and user and
 * deletes it once neither flag remains.
 */
using System;
using Brivivel.Caching;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.KnowledgeManagement.Models
{
    [Serializable]
    [TableName("KnowledgeBaseMember")]
    [CacheSetting(true, PropertyNamesOfArea = "KBId")]
    [PrimaryKey("Id", autoIncrement = true)]
    public class KnowledgeBaseMember : IEntity
    {
        /// <summary>
        /// 获取知识库人员的主键编号。
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 获取知识库编号。
        /// </summary>
        public long KBId { get; set; }

        /// <summary>
        /// 获取人员编号。
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 获取知识库是否为该人员的管理员。
        /// </summary>
        public bool IsManager { get; set; }

        /// <summary>
        /// 获取知识库是否为该员工的专家。
        /// </summary>
        public bool IsExpert { get; set; }


        object IEntity.EntityId
        {
            get { return Id; }
        }
    }
}
