using System.ComponentModel;
using System.Globalization;

namespace System.Web.Routing
{
    /// <summary>
    /// Reads typed values out of route values.
    /// </summary>
    public static class RouteValueDictionaryExtensions
    {
        /// <summary>
        /// The value of the key as T (converted from its text when need be); defaultValue when the
        /// dictionary is null, the key is missing or its value is null or empty.
        /// </summary>
        public static T Get<T>(this RouteValueDictionary routeValues, string key, T defaultValue)
        {
            object value;
            if (routeValues == null || !routeValues.TryGetValue(key, out value) || value == null)
            {
                return defaultValue;
            }

            if (value is T)
            {
                return (T)value;
            }

            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            if (string.IsNullOrEmpty(text))
            {
                return defaultValue;
            }

            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(text);
        }
    }
}
