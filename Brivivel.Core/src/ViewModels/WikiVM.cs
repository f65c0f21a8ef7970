using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;


namespace Brivivel.Core.ViewModels
{
    /// <summary>百科模型</summary>
    public class WikiVM
    {
        /// <summary>编号</summary>
        public long Id { get; set; }
        
        /// <summary>关联Id</summary>
        public long RefefrenceId { get; set; }

        /// <summary>知识库Id</summary>
        public long KBId { get; set; }

        /// <summary>标题</summary>
        [StringLength(200, ErrorMessage = "最多允许输入200个字符")]
        [Required(ErrorMessage = "标题不能为空")]
        [Display(Name="标题")]
        public string Name { get; set; }

        /// <summary>正文</summary>
        [AllowHtml]
        [Display(Name="正文")]
        [Required(ErrorMessage = "正文不能为空")]
        public string Body { get; set; } 
 
        /// <summary>标签</summary>
        [Display(Name="标签")]
        public IEnumerable<string> TagNames { get; set; }

        /// <summary>共享</summary>
        [Display(Name="是否分享给同事")]
        public bool IsShared { get; set; }
    }
}
