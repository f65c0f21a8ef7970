using System;
using System.Text.RegularExpressions;
using System.Web;

namespace Brivivel.Utilities
{
    /// <summary>
    /// HTML helpers: taking the tags (and BB codes) out of a text, plain-text summaries of HTML.
    /// </summary>
    public static class HtmlUtility
    {
        private static readonly Regex scriptStyleRegex = new Regex(@"<(script|style)[^>]*?>[\s\S]*?</\1\s*>", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex tagRegex = new Regex(@"<[^>]*>", RegexOptions.Compiled);
        private static readonly Regex bbTagRegex = new Regex(@"\[/?[a-zA-Z]+[^\]]*\]", RegexOptions.Compiled);
        private static readonly Regex spaceRegex = new Regex(@"\s+", RegexOptions.Compiled);

        /// <summary>
        /// 清除html标签
        /// </summary>
        /// <param name="rawString">html</param>
        /// <param name="removeHtmlEntities">also turn entities (&amp;nbsp; ...) into their characters</param>
        /// <param name="enableMultiLine">keep line breaks; otherwise all white space becomes one space</param>
        public static string StripHtml(string rawString, bool removeHtmlEntities, bool enableMultiLine)
        {
            if (string.IsNullOrEmpty(rawString))
                return rawString;

            string result = scriptStyleRegex.Replace(rawString, string.Empty);
            if (enableMultiLine)
                result = Regex.Replace(result, @"<br\s*/?>|</p\s*>|</div\s*>|</li\s*>", "\n", RegexOptions.IgnoreCase);

            result = tagRegex.Replace(result, enableMultiLine ? string.Empty : " ");

            if (removeHtmlEntities)
                result = HttpUtility.HtmlDecode(result).Replace('\u00a0', ' ');

            if (!enableMultiLine)
                result = spaceRegex.Replace(result, " ");

            return result.Trim();
        }

        /// <summary>
        /// 清除BB标签([b]、[url=...] ...)
        /// </summary>
        public static string StripBBTags(string content)
        {
            if (string.IsNullOrEmpty(content))
                return content;

            return bbTagRegex.Replace(content, string.Empty);
        }

        /// <summary>
        /// 把html转为纯文本并截取到指定长度(for summaries)
        /// </summary>
        public static string TrimHtml(string rawHtml, int charLimit)
        {
            if (string.IsNullOrEmpty(rawHtml))
                return string.Empty;

            string text = StripHtml(rawHtml, true, false);
            return StringUtility.Trim(text, charLimit, string.Empty);
        }
    }
}
