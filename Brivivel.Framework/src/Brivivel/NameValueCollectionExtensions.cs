using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Brivivel
{
    /// <summary>
    /// Typed reads of a form or query string.
    /// </summary>
    public static class NameValueCollectionExtensions
    {
        /// <summary>
        /// All values posted under the key (repeated fields or one comma-separated field), each
        /// converted to T; null when the key is absent.
        /// </summary>
        public static IEnumerable<T> Gets<T>(this NameValueCollection collection, string key)
        {
            string[] values = collection.GetValues(key);
            if (values == null)
                return null;
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));
            return values
                .SelectMany(v => v.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                .Select(v => (T)converter.ConvertFromInvariantString(v.Trim()))
                .ToList();
        }

        /// <summary>
        /// The value under the key as an int; defaultValue when absent or not a number.
        /// </summary>
        public static int GetInt(this NameValueCollection collection, string key, int defaultValue = 0)
        {
            int result;
            return int.TryParse(collection[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        /// <summary>
        /// The value under the key as a float; defaultValue when absent or not a number.
        /// </summary>
        public static float GetFloat(this NameValueCollection collection, string key, float defaultValue = 0f)
        {
            float result;
            return float.TryParse(collection[key], NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }
    }
}
