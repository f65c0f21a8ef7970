using System.ComponentModel.DataAnnotations;

namespace Brivivel.Core.Components.Attachments
{
    /// <summary>
    /// Labels come from the Display attribute. Numbers are not contiguous: 9 is unused, and
    /// Attachment, Wiki, Multimedia, Other and All are 10, 20, 30, 99 and 9999. Keep the existing
    /// numbers, because any value already saved or passed as a number would map to another member.
    /// </summary>
    public enum MediaType
    {
        /// <summary>
        /// 未选类型
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// 图片
        /// </summary>
        [Display(Name = "图片")]
        Image = 1,
        /// <summary>
        /// 视频
        /// </summary>
        [Display(Name = "视频")]
        Video = 2,
        /// <summary>
        /// Flash
        /// </summary>
        [Display(Name = "Flash")]
        Flash = 3,
        /// <summary>
        /// 音乐
        /// </summary>
        [Display(Name = "音乐")]
        Audio = 4,
        /// <summary>
        /// PDF
        /// </summary>
        [Display(Name = "PDF")]
        PDF = 5,
        /// <summary>
        /// 文本
        /// </summary>
        [Display(Name = "文本")]
        Text = 6,
        /// <summary>
        /// Office
        /// </summary>
        [Display(Name = "Office")]
        Office = 7,
        /// <summary>
        /// 文档
        /// </summary>
        [Display(Name = "文档")]
        Document = 8,
        /// <summary>
        /// 附件
        /// </summary>
        [Display(Name = "附件")]
        Attachment = 10,
        /// <summary>
        /// 文章
        /// </summary>
        [Display(Name = "文章")]
        Wiki = 20,
        /// <summary>
        /// 多媒体
        /// </summary>
        [Display(Name = "多媒体")]
        Multimedia = 30,
        /// <summary>
        /// 其他类型
        /// </summary>
        [Display(Name = "其他类型")]
        Other = 99,
        /// <summary>
        /// 所有
        /// </summary>
        [Display(Name = "所有")]
        All = 9999
    }
}
