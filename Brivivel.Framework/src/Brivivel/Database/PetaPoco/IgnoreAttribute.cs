using System;

namespace Brivivel.Database.PetaPoco
{
    /// <summary>
    /// Marks a property that has no column: it is neither read nor written.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreAttribute : Attribute
    {
    }
}
