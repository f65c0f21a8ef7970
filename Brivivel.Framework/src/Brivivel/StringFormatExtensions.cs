using System.Globalization;

namespace Brivivel
{
    /// <summary>
    /// Formatting and emptiness checks on strings, called as extension methods.
    /// </summary>
    public static class StringFormatExtensions
    {
        /// <summary>
        /// string.Format with the string as the format, in the current culture.
        /// </summary>
        public static string FormatWith(this string format, params object[] args)
        {
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }

        /// <summary>
        /// True when the string is null or empty.
        /// </summary>
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
