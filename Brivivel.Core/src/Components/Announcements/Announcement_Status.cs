using System.ComponentModel.DataAnnotations;

namespace Brivivel.Core.Components.Announcements
{
    /// <summary>系统公告状态</summary>
    public enum Announcement_Status
    {
        /// <summary>未过期</summary>
        [Display(Name = "未过期")]
        NotExpired = 0,

        /// <summary>已过期</summary>
        [Display(Name = "已过期")]
        Expired = 1
    }
}
