/*
 * Defines the form model for a recommended item, plus an extension that copies a stored
 * RecommendItem into it field by field. Validation attributes apply only to the view model. A
 * stored item can therefore hold values the form would reject, such as an ItemName longer than 100
 * characters, and that surfaces only when the form is posted back.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Brivivel.Core.Components.Recommend;

namespace Brivivel.Core.ViewModels
{
    /// <summary>推荐项模型</summary>
    public class RecommendItemVM
    {
        /// <summary>编号</summary>
        public long Id { get; set; }

        /// <summary>用户编号</summary>
        public long UserId { get; set; }

        /// <summary>租户编号</summary>
        [Display(Name = "租户类型")]
        public string TenantTypeId { get; set; }

        /// <summary>是否为站外链接</summary>
        [Display(Name = "链接")]
        public bool IsLink { get; set; }

        /// <summary>链接地址</summary>
        [Required(ErrorMessage = "链接不能为空")]
        public string LinkAddress { get; set; }

        /// <summary>类型Id</summary>
        [Required(ErrorMessage = "请选择推荐类型")]
        [Display(Name = "推荐类别")]
        public string RecommendTypeId { get; set; }

        /// <summary>推荐的对象Id</summary>
        public long ItemId { get; set; }

        /// <summary>项名称</summary>
        [Required(ErrorMessage = "请输入主题")]
        [Display(Name = "主题")]
        [StringLength(100, ErrorMessage = "最多允许100个字符")]
        [System.ComponentModel.DataAnnotations.DataType(DataType.Text)]
        public string ItemName { get; set; }

        /// <summary>标题图片</summary>
        [Display(Name = "标题图")]
        public long? FeaturedImage { get; set; }

        /// <summary>结束日期</summary>
        [Display(Name = "截止日期")]
        public DateTime? ExpiredDate { get; set; }
    }
    /// <summary>推荐项扩展方法
    /// </summary>
    public static class RecommendItemExtensions
    {
        /// <summary>扩展方法，将RecommendItem扩展为RecommendItemVM</summary>
        /// <param name="item">推荐项</param>
        public static RecommendItemVM AsRecommendItemVM(this RecommendItem item)
        {
            // Each call builds a new model. No assignment depends on another, so the order of the
            // copies below does not matter.
            RecommendItemVM RecommendItemItem = new RecommendItemVM();
            RecommendItemItem.UserId = item.UserId;
            RecommendItemItem.Id = item.Id;
            RecommendItemItem.TenantTypeId = item.TenantTypeId;
            // RecommendTypeId is Required on the model, so a stored item without one fails
            // validation when posted back unchanged.
            RecommendItemItem.RecommendTypeId = item.RecommendTypeId;
            RecommendItemItem.ItemId = item.ItemId;
            RecommendItemItem.ItemName = item.ItemName;
            RecommendItemItem.FeaturedImage = item.FeaturedImage;
            // A missing end date is carried over as null.
            if (item.ExpiredDate != null)
            {
                RecommendItemItem.ExpiredDate = item.ExpiredDate;
            }
            else
            {
                RecommendItemItem.ExpiredDate = null;
            }
            // LinkAddress is Required even when IsLink is false, so an item stored with no link
            // address fails validation if the form is posted back as it is.
            RecommendItemItem.IsLink = item.IsLink;
            RecommendItemItem.LinkAddress = item.LinkAddress;
            RecommendItemItem.FeaturedImage = item.FeaturedImage;

            return RecommendItemItem;
        }
    }
}
