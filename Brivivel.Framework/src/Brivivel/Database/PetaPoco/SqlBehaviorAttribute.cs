using System;

namespace Brivivel.Database.PetaPoco
{
    /// <summary>
    /// Limits the statements that write a property's column, e.g. SqlBehaviorFlags.Insert for a
    /// column set once on insert and never updated.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SqlBehaviorAttribute : Attribute
    {
        public SqlBehaviorAttribute(SqlBehaviorFlags behavior)
        {
            Behavior = behavior;
        }

        public SqlBehaviorFlags Behavior { get; private set; }
    }
}
