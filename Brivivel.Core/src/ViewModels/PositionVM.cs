using System.ComponentModel.DataAnnotations;

namespace Brivivel.Core.ViewModels
{
    /// <summary>职务模型</summary>
    public class PositionVM
    {
        /// <summary>职务编号</summary>
        public long Id { get; set; }

        /// <summary>职务名称</summary>
        [Required(ErrorMessage = "请输入职位名称")]
        [Display(Name = "职位名称")]
        [StringLength(32, ErrorMessage = "最多允许输入32个字符")]
        public string Name { get; set; }
    }
}
