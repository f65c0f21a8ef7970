using System;

namespace Brivivel.UI.Widgets
{
    /// <summary>
    /// Marks a controller action as a widget: a piece of a page that views render by the widget's
    /// name, wherever the action's module is installed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class WidgetAttribute : Attribute
    {
        public WidgetAttribute(string name, string description, string group = null)
        {
            Name = name;
            Description = description;
            Group = group;
        }

        /// <summary>
        /// The name by which views ask for the widget.
        /// </summary>
        public string Name { get; private set; }

        public string Description { get; private set; }

        /// <summary>
        /// The group the widget belongs to, or null.
        /// </summary>
        public string Group { get; private set; }
    }
}
