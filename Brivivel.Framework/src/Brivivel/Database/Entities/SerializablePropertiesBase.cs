/*
 * Keeps name/value extended properties in two string columns, with a dictionary parsed from them
 * on first access. The column setters store the raw text and drop the dictionary. The getters
 * return that raw text until the dictionary has been built, and after that rebuild both columns
 * from it so the two always agree. Typed reads and writes convert to and from invariant-culture
 * strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace Brivivel.Database.Entities
{
    /// <summary>
    /// Base of an entity with extended properties that have no column of their own: they are kept
    /// in the two columns PropertyNames ("Name:start:length:" for each) and PropertyValues (the
    /// values run together).
    /// </summary>
    [Serializable]
    public abstract class SerializablePropertiesBase
    {
        private string propertyNames;
        private string propertyValues;
        /// <summary>
        /// Null until the first typed access. After that it is the only source for the column
        /// getters, until either column setter clears it again.
        /// </summary>
        private Dictionary<string, string> extendedProperties;

        /// <summary>Column: each extended property's name, start and length in PropertyValues.</summary>
        public string PropertyNames
        {
            get { return Serialize(true); }
            set { propertyNames = value; extendedProperties = null; }
        }

        /// <summary>Column: the extended properties' values run together.</summary>
        public string PropertyValues
        {
            get { return Serialize(false); }
            set { propertyValues = value; extendedProperties = null; }
        }

        /// <summary>The extended property's value, or default(T) when it is not set.</summary>
        protected T GetExtendedProperty<T>(string propertyName)
        {
            string text;
            if (!ExtendedProperties.TryGetValue(propertyName, out text) || text == null)
            {
                return default(T);
            }
            // A nullable target converts through its underlying type, so int? reads "42" as 42.
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type == typeof(string))
            {
                return (T)(object)text;
            }
            // Other types use the type's TypeConverter with the invariant culture, matching the
            // invariant text that SetExtendedProperty writes.
            return (T)TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }

        /// <summary>Sets the extended property; null removes it.</summary>
        protected void SetExtendedProperty(string propertyName, object value)
        {
            if (value == null)
            {
                ExtendedProperties.Remove(propertyName);
                return;
            }
            // Stored as invariant text, so 1.5 is kept as "1.5" whatever the thread's culture is.
            ExtendedProperties[propertyName] = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private Dictionary<string, string> ExtendedProperties
        {
            get
            {
                if (extendedProperties == null)
                {
                    extendedProperties = Parse(propertyNames, propertyValues);
                }
                return extendedProperties;
            }
        }

        private string Serialize(bool names)
        {
            // Before any extended property has been read or set, the column text passes through
            // unchanged, even if it could not be parsed.
            if (extendedProperties == null)
            {
                return names ? propertyNames : propertyValues;
            }
            var nameBuilder = new StringBuilder();
            var valueBuilder = new StringBuilder();
            foreach (var pair in extendedProperties)
            {
                // Each start is the length of the values built so far. For example, Color="red"
                // and Size="10" give names "Color:0:3:Size:3:2:" and values "red10".
                nameBuilder.Append(pair.Key).Append(':').Append(valueBuilder.Length).Append(':').Append(pair.Value.Length).Append(':');
                valueBuilder.Append(pair.Value);
            }
            return names ? nameBuilder.ToString() : valueBuilder.ToString();
        }

        private static Dictionary<string, string> Parse(string names, string values)
        {
            var result = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(names) || values == null)
            {
                return result;
            }
            // Splitting that example gives Color, 0, 3, Size, 3, 2 and a trailing empty part. The
            // loop reads only whole triples, so the leftover part is skipped.
            string[] parts = names.Split(':');
            for (int i = 0; i + 2 < parts.Length; i += 3)
            {
                int start, length;
                // A triple with a non-numeric or negative number, or a range past the end of the
                // values, is dropped instead of throwing. When a name repeats, the last triple
                // wins.
                if (int.TryParse(parts[i + 1], out start) && int.TryParse(parts[i + 2], out length)
                    && start >= 0 && length >= 0 && start + length <= values.Length)
                {
                    result[parts[i]] = values.Substring(start, length);
                }
            }
            return result;
        }
    }
}
