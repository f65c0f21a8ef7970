using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace System
{
    /// <summary>
    /// Reads typed values out of a form or query string.
    /// </summary>
    public static class NameValueCollectionExtensions
    {
        /// <summary>
        /// All values posted under the key (repeated fields and comma-separated lists), each
        /// converted to T; null when the key is missing.
        /// </summary>
        public static IEnumerable<T> Gets<T>(this NameValueCollection collection, string key)
        {
            string[] values = collection == null ? null : collection.GetValues(key);
            if (values == null)
            {
                return null;
            }

            TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));
            return values
                .SelectMany(n => n.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                .Select(n => n.Trim())
                .Where(n => n.Length > 0)
                .Select(n => (T)converter.ConvertFromString(null, CultureInfo.InvariantCulture, n))
                .ToList();
        }
    }
}
