/*
 * Fetches web pages over HTTP for the media-link parsers and reads the description meta tag out of
 * their HTML. GetHTMLContent either reads the whole body or stops after the first line matching an
 * end pattern, decoding with the response's charset or UTF-8. Every failure, including an invalid
 * pattern, yields an empty string, so callers cannot tell a failed fetch from an empty page.
 * GetDescription works on already-fetched HTML and can strip its markup through HtmlUtility.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Brivivel.Utilities
{
    /// <summary>
    /// Reads web pages for the media-link parsers: the page text, and its description meta tag.
    /// </summary>
    public static class HttpCollects
    {
        /// <summary>
        /// Used both for getting the response and for each read of the body.
        /// </summary>
        private const int TimeoutMilliseconds = 10000;

        /// <summary>
        /// 获取网页的内容; an empty string when the page cannot be read.
        /// </summary>
        public static string GetHTMLContent(string url)
        {
            // A null pattern makes the overload read the whole body.
            return GetHTMLContent(url, null);
        }

        /// <summary>
        /// 获取网页的内容,读到匹配endPattern的内容时即停止读取(the page read so far is returned);
        /// an empty string when the page cannot be read.
        /// </summary>
        public static string GetHTMLContent(string url, string endPattern)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = TimeoutMilliseconds;
                request.ReadWriteTimeout = TimeoutMilliseconds;
                request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

                // The response's charset header chooses the decoding; see GetEncoding.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (StreamReader reader = new StreamReader(stream, GetEncoding(response.CharacterSet)))
                {
                    if (string.IsNullOrEmpty(endPattern))
                        return reader.ReadToEnd();

                    // Built per call and case-insensitive; an invalid pattern throws and ends as
                    // an empty result.
                    Regex endRegex = new Regex(endPattern, RegexOptions.IgnoreCase);
                    StringBuilder content = new StringBuilder();
                    string line;
                    // Each line is tested on its own, so a pattern spanning a line break never
                    // matches. The matching line is kept, and reading stops there.
                    while ((line = reader.ReadLine()) != null)
                    {
                        // Lines are rejoined with Environment.NewLine, whatever endings the page
                        // used.
                        content.AppendLine(line);
                        if (endRegex.IsMatch(line))
                            break;
                    }

                    return content.ToString();
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取网页的描述(the content of its description meta tag), optionally without HTML.
        /// </summary>
        public static string GetDescription(string html, bool stripHtml)
        {
            if (string.IsNullOrEmpty(html))
                return string.Empty;

            // Only tags where name and content are adjacent attributes match, name first here,
            // content first in the fallback; the value ends at the first quote of either kind.
            Match match = Regex.Match(html, @"<meta\s+name\s*=\s*[""']description[""']\s+content\s*=\s*[""'](?<content>[^""']*)[""']", RegexOptions.IgnoreCase);
            if (!match.Success)
                match = Regex.Match(html, @"<meta\s+content\s*=\s*[""'](?<content>[^""']*)[""']\s+name\s*=\s*[""']description[""']", RegexOptions.IgnoreCase);
            if (!match.Success)
                return string.Empty;

            string description = match.Groups["content"].Value;
            // Stripping also decodes entities and collapses white space to single spaces.
            return stripHtml ? HtmlUtility.StripHtml(description, true, false) : description;
        }

        /// <summary>
        /// A missing charset, or a name Encoding.GetEncoding rejects with ArgumentException, falls
        /// back to UTF-8.
        /// </summary>
        private static Encoding GetEncoding(string characterSet)
        {
            if (!string.IsNullOrEmpty(characterSet))
            {
                try
                {
                    return Encoding.GetEncoding(characterSet);
                }
                catch (ArgumentException)
                {
                }
            }

            return Encoding.UTF8;
        }
    }
}
