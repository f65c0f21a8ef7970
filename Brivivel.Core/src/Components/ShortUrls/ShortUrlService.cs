/*
 * Makes a six-character alias for a URL from its MD5 hash, stores the pair, and builds short links
 * from aliases. GetAlias tries up to four rounds of four candidates each. A round returns the
 * alias already stored for the URL, or saves and returns the first free candidate. Later rounds
 * hash the URL with "#1", "#2" or "#3" appended to get fresh candidates. After sixteen taken
 * candidates, GetAlias throws.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Brivivel.Core.Components.ShortUrls.Repositories;
using Brivivel.Utilities;

namespace Brivivel.Core.Components.ShortUrls
{
    /// <summary>
    /// 短网址服务：为网址取一个 6 位别名并保存，拼出短网址（站点下的 s/别名）。
    /// </summary>
    public class ShortUrlService
    {
        private const string AliasChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        /// <summary>
        /// This must be assigned before GetAlias is called.
        /// </summary>
        public IShortUrlRepository shortUrlRepository { get; set; }

        /// <summary>
        /// 网址的别名：已保存过时取原别名，否则由网址的 MD5 得出候选别名，取第一个未占用的并保存。
        /// </summary>
        public string GetAlias(string url)
        {
            for (int round = 0; round < 4; round++)
            {
                string[] aliases = GetCandidateAliases(round == 0 ? url : url + "#" + round);
                bool urlExists;
                string alias = shortUrlRepository.GetUnusedAlias(aliases, url, out urlExists);
                if (urlExists)
                {
                    return alias;
                }
                if (alias != null)
                {
                    // The candidate is saved only when the URL has no stored alias yet; the stored
                    // row pairs the alias with the original URL, not the suffixed one.
                    shortUrlRepository.Insert(new ShortUrl { Alias = alias, Url = url, DateCreated = DateTime.UtcNow });
                    return alias;
                }
            }
            throw new InvalidOperationException("No unused alias for " + url);
        }

        /// <summary>
        /// 短网址：urlDomain（为空时为本站根路径）加 "s/" 和别名。
        /// </summary>
        public string GetShortUrl(string alias, string urlDomain)
        {
            // A root without a trailing slash gets one, so "host" and "host/" both produce
            // "host/s/" followed by the alias.
            string root = string.IsNullOrEmpty(urlDomain) ? WebUtility.ResolveUrl("~/") : urlDomain;
            if (!root.EndsWith("/"))
            {
                root += "/";
            }
            return root + "s/" + alias;
        }

        /// <summary>
        /// 由 MD5 的四段各得一个 6 位别名。
        /// </summary>
        private static string[] GetCandidateAliases(string url)
        {
            byte[] hash;
            using (MD5 md5 = MD5.Create())
            {
                hash = md5.ComputeHash(Encoding.UTF8.GetBytes(url));
            }
            string[] aliases = new string[4];
            for (int i = 0; i < 4; i++)
            {
                // Each four-byte slice of the 16-byte hash gives one candidate. The mask keeps 30
                // bits, so values stay below 2^30 (1,073,741,824). That is above 62^5
                // (916,132,832), so six digits are needed, and the sixth character can only be "a"
                // or "b".
                uint value = BitConverter.ToUInt32(hash, i * 4) & 0x3FFFFFFF;
                var alias = new StringBuilder(6);
                for (int j = 0; j < 6; j++)
                {
                    // Digits come out least significant first, in base 62 over AliasChars; for
                    // example, value 63 gives "bbaaaa".
                    alias.Append(AliasChars[(int)(value % (uint)AliasChars.Length)]);
                    value /= (uint)AliasChars.Length;
                }
                aliases[i] = alias.ToString();
            }
            return aliases;
        }
    }
}
