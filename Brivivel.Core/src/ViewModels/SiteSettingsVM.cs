using System.ComponentModel;
using System.Web.Mvc;

namespace Brivivel.Core.ViewModels
{
    /// <summary>站点设置模型</summary>
    public class SiteSettingsVM
    {
        /// <summary>站点名称</summary>
        [DisplayName("站点名称")]
        public string SiteName { get; set; }

        /// <summary>站点描述</summary>
        [DisplayName("站点描述")]
        public string SiteDescription { get; set; }

        /// <summary>站点关键字</summary>
        [DisplayName("站点关键字")]
        public string MetaKeywords { get; set; }

        /// <summary>友情链接</summary>
        [DisplayName("友情链接")]
        [AllowHtml]
        public string Links { get; set; }

        /// <summary>备案信息</summary>
        [DisplayName("备案信息")]
        [AllowHtml]
        public string BeiAnScript { get; set; }

        /// <summary>统计脚本</summary>
        [DisplayName("页脚统计脚本")]
        [AllowHtml]
        public string StatScript { get; set; }

        /// <summary>是否启用评论</summary>
        [DisplayName("允许评论")]
        public bool EnableComment { get; set; }
    }
}
