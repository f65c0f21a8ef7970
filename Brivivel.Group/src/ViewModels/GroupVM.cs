/*
 * Carries a group's editable fields between forms and controllers; the annotations set display
 * labels and validation limits: the name is required and at most 64 characters, the description at
 * most 255, and the logo is optional.
 */
using Brivivel.Group.Models;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Brivivel.Group.ViewModels
{
    public class GroupVM
    {
        [DisplayName("Id")]
        public long Id { get; set; }

        [DisplayName("名称")]
        [Required(ErrorMessage = "必填")]
        [StringLength(64, ErrorMessage = "最长能输入64个字符")]
        public string Name { get; set; }

        [StringLength(255, ErrorMessage = "最长能输入255个字符")]
        [DisplayName("简介")]
        public string Description { get; set; }

        [DisplayName(" Logo")]
        public long? Logo { get; set; }

        [DisplayName("是否公开")]
        public bool IsPublic { get; set; }

        [DisplayName("加入方式")]
        public JoinMethod JoinMethod { get; set; }
    }
}
