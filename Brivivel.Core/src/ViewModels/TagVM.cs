using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace Brivivel.Core.ViewModels
{
    /// <summary>标签模型</summary>
    public class TagVM
    {
        /// <summary>编号</summary>
        public long Id { get; set; }

        /// <summary>标签名</summary>
        [Required(ErrorMessage = "请输入名称")]
        [StringLength(64, ErrorMessage = "最大长度允许64个字符")]
        [Remote("ValidateTagName", "Operation", ErrorMessage = "该昵称已存在")]
        [Display(Name="标签名")]
        public string TagName { get; set; }

        /// <summary>标签描述</summary>
        [AllowHtml]
        [Required(ErrorMessage = "请输入描述标签描述信息")]
        [Display(Name="标签描述")]
        public string Description { get; set; }

        /// <summary>上级标签</summary>
        public long ParentId { get; set; }

        /// <summary>标志</summary>
        [Display(Name="标志图片")]
        public long? Logo { get; set; }
    }
}
