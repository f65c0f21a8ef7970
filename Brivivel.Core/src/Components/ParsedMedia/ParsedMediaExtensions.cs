/*
 * Adds a ShortUrl extension to ParsedMedia. Each call resolves ShortUrlService from the container
 * and returns the short URL for the media's Alias.
 */
using Brivivel.Core.Components.ShortUrls;
using Brivivel.Environment;

namespace Brivivel.Core.Components.ParsedMedia
{
    public static class ParsedMediaExtensions
    {
        public static string ShortUrl(this Brivivel.Core.Components.ParsedMedia.ParsedMedia parseMedia)
        {
            ShortUrlService shortUrlService = DIContainer.Resolve<ShortUrlService>();
            return shortUrlService.GetShortUrl(parseMedia.Alias, string.Empty);
        }
    }
}
