/*
 * Form model for a knowledge base, plus AsViewModel to fill it from a KnowledgeBase entity. Name
 * is required and limited to 200 characters, and the description is limited to 1000.
 */
using Brivivel.Core.Components.KnowledgeManagement.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Brivivel.Core.ViewModels
{
    public class KnowledgeBaseVM
    {
        public long Id { get; set; }

        /// <summary>
        /// ParentId and Logo carry no validation, and Logo is nullable, so it may be left empty.
        /// </summary>
        public long ParentId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [Display(Name = "名称")]
        [StringLength(200, ErrorMessage = "名称最多为200个字")]
        [Required(ErrorMessage = "请输入名称")]
        public string Name { get; set; }

        /// <summary>
        /// 图标
        /// </summary>
        [Display(Name = "标识图")]
        public long? Logo { get; set; }

        /// <summary>
        /// 知识库简介
        /// </summary>
        [Display(Name = "简介")]
        [StringLength(1000, ErrorMessage = "简介最多为1000个字")]
        public string Description { get; set; }

        /// <summary>
        /// 标签
        /// </summary>
        [Display(Name = "标签")]
        public IEnumerable<string> TagNames { get; set; }
    }

    /// <summary>
    /// 知识库拓展
    /// </summary>
    public static class KnowledgeBaseExtensions
    {
        public static KnowledgeBaseVM AsViewModel(this KnowledgeBase kb)
        {
            // A null entity yields a null model rather than an empty one.
            if (kb == null)
            {
                return null;
            }

            // TagNames is not filled here and stays null.
            return new KnowledgeBaseVM
            {
                Id = kb.Id,
                ParentId = kb.ParentId,
                Name = kb.Name,
                Logo = kb.Logo,
                Description = kb.Description
            };
        }
    }
}
