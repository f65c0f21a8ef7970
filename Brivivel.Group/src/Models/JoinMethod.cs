using System.ComponentModel.DataAnnotations;
namespace Brivivel.Group.Models
{
    /// <summary>
    /// 加入方式
    /// </summary>
    public enum JoinMethod
    {
        /// <summary>
        /// 申请加入
        /// </summary>
        [Display(Name = "申请加入")]
        Apply,
        /// <summary>
        /// 直接加入
        /// </summary>
        [Display(Name = "直接加入")]
        Immediate
    }
}
