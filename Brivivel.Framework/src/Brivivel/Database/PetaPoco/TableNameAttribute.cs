using System;

namespace Brivivel.Database.PetaPoco
{
    /// <summary>
    /// Names the table of an entity (without it the class name is the table name).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableNameAttribute : Attribute
    {
        public TableNameAttribute(string tableName)
        {
            Value = tableName;
        }

        public string Value { get; private set; }
    }
}
