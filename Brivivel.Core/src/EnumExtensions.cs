using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace Brivivel.Core
{
    /// <summary>
    /// The display name ([Display(Name = ...)]) of an enum value, or its name when it has none.
    /// </summary>
    public static class EnumExtensions
    {
        public static string EnumMetadataDisplay(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            DisplayAttribute display = field == null ? null : field.GetCustomAttribute<DisplayAttribute>();
            return display == null ? value.ToString() : display.GetName();
        }
    }
}
