using System;

namespace Brivivel.Database.PetaPoco
{
    /// <summary>
    /// Names the primary key column of an entity's table, and whether the database generates it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PrimaryKeyAttribute : Attribute
    {
        public PrimaryKeyAttribute(string primaryKey)
        {
            Value = primaryKey;
            autoIncrement = true;
        }

        /// <summary>The primary key column.</summary>
        public string Value { get; private set; }

        /// <summary>True when the database generates the key on insert.</summary>
        public bool autoIncrement { get; set; }
    }
}
