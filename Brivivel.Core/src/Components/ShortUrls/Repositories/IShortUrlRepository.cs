/*
 * Returns an unused alias from the candidates and sets urlExists as an out value.
 */
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.ShortUrls.Repositories
{
    public interface IShortUrlRepository : IRepository<ShortUrl>
    {
        string GetUnusedAlias(string[] aliases, string url, out bool urlExists);
    }
}
