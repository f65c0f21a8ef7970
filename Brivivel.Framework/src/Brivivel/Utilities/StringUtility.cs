using System.Text.RegularExpressions;

namespace Brivivel.Utilities
{
    /// <summary>
    /// String helpers: cutting a text to a length, taking SQL-breaking characters out of a search word.
    /// </summary>
    public static class StringUtility
    {
        /// <summary>
        /// 截取字符串,超出部分以"..."代替
        /// </summary>
        public static string Trim(this string rawString, int charLimit)
        {
            return Trim(rawString, charLimit, "...");
        }

        /// <summary>
        /// 截取字符串: a text longer than charLimit keeps its first charLimit characters followed by appendString.
        /// </summary>
        public static string Trim(string rawString, int charLimit, string appendString)
        {
            if (string.IsNullOrEmpty(rawString) || charLimit <= 0 || rawString.Length <= charLimit)
                return rawString;

            return rawString.Substring(0, charLimit) + (appendString ?? string.Empty);
        }

        /// <summary>
        /// 清除可能引起SQL注入的字符(quotes, ';', comment marks) from a word put into a query.
        /// </summary>
        public static string StripSQLInjection(string sql)
        {
            if (string.IsNullOrEmpty(sql))
                return sql;

            return Regex.Replace(sql, @"'|""|;|--|/\*|\*/", string.Empty);
        }
    }
}
