/*
 * Maps a ParsedMedia row that describes one parsed web media page: its page URL, type, name,
 * description, thumbnail, player and source file addresses. The key is the string Alias, which is
 * not generated by the database. ParsedMediaService.Create fills Alias from the short-URL alias of
 * Url when Alias is empty, then inserts the row.
 */
using System;
using Brivivel.Core.Components.Attachments;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.ParsedMedia
{
    /// <summary>
    /// 解析出的网络媒体（如视频页）：名称、缩略图、播放器地址等，以短网址别名（Alias）为主键。
    /// </summary>
    [Serializable]
    [TableName("ParsedMedia")]
    [PrimaryKey("Alias", autoIncrement = false)]
    public class ParsedMedia : IEntity
    {
        /// <summary>
        /// 新建解析媒体：文本为空串，创建时间为当前 UTC 时间。
        /// </summary>
        public static ParsedMedia New()
        {
            // Alias starts empty, and Create treats an empty Alias as a request to derive it from
            // Url. Url also starts empty, and Create refuses an empty Url, so callers of New must
            // set it.
            return new ParsedMedia
            {
                Alias = string.Empty,
                Url = string.Empty,
                Name = string.Empty,
                Description = string.Empty,
                ThumbnailUrl = string.Empty,
                PlayerUrl = string.Empty,
                SourceFileUrl = string.Empty,
                DateCreated = DateTime.UtcNow
            };
        }

        /// <summary>
        /// 短网址别名
        /// </summary>
        public string Alias { get; set; }

        /// <summary>
        /// 媒体页地址
        /// </summary>
        public string Url { get; set; }

        public MediaType MediaType { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// 缩略图地址
        /// </summary>
        public string ThumbnailUrl { get; set; }

        /// <summary>
        /// 播放器地址
        /// </summary>
        public string PlayerUrl { get; set; }

        /// <summary>
        /// 源文件地址
        /// </summary>
        public string SourceFileUrl { get; set; }

        public DateTime DateCreated { get; set; }

        /// <summary>
        /// Returns Alias, matching the PrimaryKey attribute with autoIncrement off.
        /// </summary>
        object IEntity.EntityId
        {
            get { return Alias; }
        }
    }
}
