/*
 * Serializable, cache-marked settings entity for the portal: site name, meta text, two raw script
 * fields, a comment switch and links. Its entity id is its own type's full name, so every instance
 * maps to the same key.
 */
using System;
using System.Web.Mvc;
using Brivivel.Caching;
using Brivivel.Database.Entities;

namespace Brivivel.Core.Components.SiteSetting
{
    /// <summary>
    /// 表示门户的系统设置
    /// </summary>
    [Serializable]
	[CacheSetting(true)]
    public class SiteSettings : IEntity
    {

        public SiteSettings()
        {
            // A freshly constructed settings object allows comments until this is changed and
            // saved.
            EnableComment = true;
        }

        /// <summary>
        /// 门户名称
        /// </summary>
        public string SiteName { get; set; }

        /// <summary>
        /// 门户描述
        /// </summary>
        public string SiteDescription { get; set; }

        /// <summary>
        /// 门户关键字
        /// </summary>
        public string MetaKeywords { get; set; }

        /// <summary>
        /// 门户页面描述
        /// </summary>
        public string MetaDescription { get; set; }

        /// <summary>
        /// AllowHtml lets MVC model binding accept markup in this field.
        /// </summary>
        [AllowHtml]
        public string BeiAnScript { get; set; }
        
        [AllowHtml]
        public string StatScript { get; set; }

        /// <summary>
        /// 允许用户发表评论
        /// </summary>
        public bool EnableComment { get; set; }

        /// <summary>
        /// 链接
        /// </summary>
        public string Links { get; set; }

        object IEntity.EntityId
        {
            get { return typeof(SiteSettings).FullName; }
        }


    }
}
