using System;

namespace Brivivel.Database.PetaPoco
{
    /// <summary>
    /// The statements that write a column: INSERT, UPDATE or both.
    /// </summary>
    [Flags]
    public enum SqlBehaviorFlags
    {
        Insert = 1,
        Update = 2,
        All = Insert | Update
    }
}
