/*
 * Form model for creating or editing an advertisement, checked by MVC data-annotation validation.
 * It has a required name of up to 100 characters, a required body, optional start and end dates,
 * and a set of position ids.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;

namespace Brivivel.Core.ViewModels
{
    public class AdvertisingVM
    {
        public long Id
        {
            get;
            set;
        }
        /// <summary>
        /// 名称
        /// </summary>
        [StringLength(100, ErrorMessage = "最多允许输入100个字符")]
        [Required(ErrorMessage = "请输入名称")]
        [Display(Name="名称")]
        public string Name
        {
            get;
            set;
        }
        /// <summary>
        /// 开始时间
        /// </summary>
        [Display(Name="开始时间")]
        public DateTime? StartDate
        {
            // Nullable, so an empty date field binds as null instead of failing.
            get;
            set;
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        [Display(Name="结束时间")]
        public DateTime? EndDate
        {
            get;
            set;
        }

        /// <summary>
        /// 内容
        /// </summary>
        [AllowHtml]
        [Required(ErrorMessage = "请输入内容")]
        [Display(Name="内容")]
        public string Body
        {
            // AllowHtml lets MVC request validation accept markup in Body instead of rejecting the
            // post.
            get;
            set;
        }
        
        /// <summary>
        /// 是否启用
        /// </summary>
        [Display(Name="是否启用")]
        public bool IsEnable
        {
            get;
            set;
        }

        /// <summary>
        /// 宣传栏列表
        /// </summary>
        [Display(Name="宣传栏")]
        public IEnumerable<string> PositionIds
        {
            // Position ids bind as strings, and no rule requires any to be chosen.
            get;
            set;
        }
    }
}
