/*
 * Form model for an announcement. It has a required subject of up to 200 characters, an optional
 * body of up to 2000, an Extra value, a URL and an optional expiry date.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace Brivivel.Core.ViewModels
{
    public class AnnouncementVM
    {
        public long Id
        {
            get;
            set;
        }
        /// <summary>
        /// 主题
        /// </summary>
        [AllowHtml]
        [StringLength(200, ErrorMessage = "最多允许输入200个字符")]
        [Required(ErrorMessage = "请输入主题")]
        [Display(Name="主题")]
        public string Subject
        {
            // AllowHtml on Subject and Body lets both carry markup past request validation.
            get;
            set;
        }

        /// <summary>
        /// 详细正文
        /// </summary>
        [AllowHtml]
        [StringLength(2000, ErrorMessage = "最多允许输入2000个字符")]
        public string Body
        {
            get;
            set;
        }

        [Display(Name="附加说明")]
        public Extra Extra
        {
            get;
            set;
        }

        /// <summary>
        /// Url has no validation attributes, so any text binds.
        /// </summary>
        public string Url
        {
            get;
            set;
        }

        /// <summary>
        /// 过期时间
        /// </summary>
        [Display(Name="过期时间")]
        public DateTime? DateExpired
        {
            get;
            set;
        }
    }
}
