/*
 * Finds an alias for a URL. An alias already stored for that URL is returned first; otherwise the
 * result is the first candidate with no ShortUrl row under that Alias key. The method only reads,
 * so storing the chosen alias is left to the caller.
 */
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.ShortUrls.Repositories
{
    /// <summary>
    /// 短网址仓储。
    /// </summary>
    public class ShortUrlRepository : Repository<ShortUrl>, IShortUrlRepository
    {
        /// <summary>
        /// 网址已有别名时返回该别名（urlExists 为 true）；否则返回候选别名中第一个未被占用的，都被占用时为 null。
        /// </summary>
        public string GetUnusedAlias(string[] aliases, string url, out bool urlExists)
        {
            PetaPocoDatabase dao = CreateDAO();
            string existing = dao.FirstOrDefault<string>(Sql.Builder.Select("Alias").From("ShortUrl").Where("Url = @0", url));
            if (!string.IsNullOrEmpty(existing))
            {
                urlExists = true;
                return existing;
            }
            urlExists = false;
            foreach (string alias in aliases)
            {
                // Exists is checked by primary key, which for ShortUrl is the Alias.
                if (!dao.Exists<ShortUrl>(alias))
                {
                    return alias;
                }
            }
            return null;
        }
    }
}
