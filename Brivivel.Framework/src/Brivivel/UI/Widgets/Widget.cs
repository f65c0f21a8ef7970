namespace Brivivel.UI.Widgets
{
    /// <summary>
    /// A widget found by WidgetManager: its name and the action (area, controller, action) that
    /// renders it.
    /// </summary>
    public class Widget
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string Group { get; set; }

        /// <summary>
        /// The area of the action's controller; string.Empty for the site's own controllers.
        /// </summary>
        public string AreaName { get; set; }

        public string ControllerName { get; set; }

        public string ActionName { get; set; }
    }
}
