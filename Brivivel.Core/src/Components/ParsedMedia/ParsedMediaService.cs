/*
 * Saves parsed media records and derives each key from the page URL through ShortUrlService when
 * none is set. Both collaborators are public properties that Create dereferences, so they must be
 * assigned first.
 */
using System;
using Brivivel.Core.Components.ParsedMedia.Repositories;
using Brivivel.Core.Components.ShortUrls;

namespace Brivivel.Core.Components.ParsedMedia
{
    /// <summary>
    /// 解析媒体服务：保存解析出的媒体，别名取其地址的短网址别名。
    /// </summary>
    public class ParsedMediaService
    {
        public IParsedMediaRepository parsedMediaRepository { get; set; }

        public ShortUrlService shortUrlService { get; set; }

        /// <summary>
        /// 保存解析出的媒体（同一别名只保存一次）；返回是否新保存了。
        /// </summary>
        public bool Create(ParsedMedia parsedMedia)
        {
            if (parsedMedia == null || string.IsNullOrEmpty(parsedMedia.Url))
            {
                return false;
            }
            if (string.IsNullOrEmpty(parsedMedia.Alias))
            {
                parsedMedia.Alias = shortUrlService.GetAlias(parsedMedia.Url);
            }
            // Overwrites any DateCreated set by the caller with the current UTC time.
            parsedMedia.DateCreated = DateTime.UtcNow;
            object result = parsedMediaRepository.Insert(parsedMedia);
            // Insert returns an object, and only a boxed true counts as a new save; any other
            // result returns false.
            return result is bool && (bool)result;
        }
    }
}
