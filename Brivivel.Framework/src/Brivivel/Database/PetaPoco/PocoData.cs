/*
 * Maps an entity type to its table once and shares the result. ForType returns the cached
 * PocoData. Its constructor reads the table-name and key attributes and keeps one PocoColumn per
 * eligible property, and columns are then looked up by name in any case.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Brivivel.Database.PetaPoco
{
    /// <summary>
    /// How an entity type maps to its table: table name, primary key and the columns (public
    /// properties of simple types, not marked Ignore), read from the type's attributes once.
    /// </summary>
    public class PocoData
    {
        /// <summary>
        /// GetOrAdd may run the factory twice when threads race on a new type, but it stores and
        /// returns one instance; the constructor touches only its own fields.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, PocoData> cache = new ConcurrentDictionary<Type, PocoData>();

        public static PocoData ForType(Type type)
        {
            return cache.GetOrAdd(type, t => new PocoData(t));
        }

        private PocoData(Type type)
        {
            Type = type;
            var tableName = (TableNameAttribute)Attribute.GetCustomAttribute(type, typeof(TableNameAttribute), true);
            TableName = tableName != null ? tableName.Value : type.Name;
            var primaryKey = (PrimaryKeyAttribute)Attribute.GetCustomAttribute(type, typeof(PrimaryKeyAttribute), true);
            // Without the attribute the key is a generated column named Id; with it, autoIncrement
            // stays true unless it is set to false.
            PrimaryKey = primaryKey != null ? primaryKey.Value : "Id";
            AutoIncrement = primaryKey != null ? primaryKey.autoIncrement : true;

            Columns = new Dictionary<string, PocoColumn>(StringComparer.OrdinalIgnoreCase);
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Keeps readable, settable properties of simple types that are neither indexers
                // nor marked Ignore; a private setter counts. When two listed properties share a
                // name in any case, such as one hidden with new, the first one listed wins.
                if (property.GetIndexParameters().Length > 0 || !property.CanRead || property.GetSetMethod(true) == null
                    || !IsSimpleType(property.PropertyType) || property.IsDefined(typeof(IgnoreAttribute), true)
                    || Columns.ContainsKey(property.Name))
                {
                    continue;
                }
                var behavior = (SqlBehaviorAttribute)Attribute.GetCustomAttribute(property, typeof(SqlBehaviorAttribute), true);
                // Without SqlBehavior a column goes into both INSERT and UPDATE.
                Columns.Add(property.Name, new PocoColumn
                {
                    Name = property.Name,
                    Property = property,
                    Behavior = behavior != null ? behavior.Behavior : SqlBehaviorFlags.All
                });
            }
        }

        public Type Type { get; private set; }

        public string TableName { get; private set; }

        public string PrimaryKey { get; private set; }

        public bool AutoIncrement { get; private set; }

        /// <summary>Columns by name, any case.</summary>
        public Dictionary<string, PocoColumn> Columns { get; private set; }

        public PocoColumn PrimaryKeyColumn
        {
            get
            {
                PocoColumn column;
                // Null when the key names no mapped column, e.g. the default Id on a type without
                // that property, or a key property that the filter above skipped.
                return Columns.TryGetValue(PrimaryKey, out column) ? column : null;
            }
        }

        /// <summary>True for the types that one column holds: primitives, enums, string, date, Guid, byte[] and their nullables.</summary>
        public static bool IsSimpleType(Type type)
        {
            // Unwraps Nullable, so int? is judged as int.
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(byte[]);
        }
    }
}
