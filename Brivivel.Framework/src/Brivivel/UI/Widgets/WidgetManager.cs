/*
 * Builds, once at start, the list of widgets: the public controller actions marked with
 * WidgetAttribute, each with the area, controller and action names needed to route to it.
 * Initialize reads every loadable type of the given assemblies, creates the area registrations
 * among them and gives each controller the area whose namespace holds its own. It then collects
 * the marked methods into a new list and swaps that in whole. GetWidgets only reads that list, so
 * it returns nothing until Initialize has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.Mvc;

namespace Brivivel.UI.Widgets
{
    /// <summary>
    /// Knows the site's widgets: the controller actions marked with <see cref="WidgetAttribute"/>
    /// in the site's assemblies, found once at start.
    /// </summary>
    public class WidgetManager
    {
        /// <summary>
        /// Replaced whole by Initialize and never changed in place, so GetWidgets never sees a list
        /// being filled.
        /// </summary>
        private List<Widget> widgets = new List<Widget>();

        /// <summary>
        /// Finds the widget actions of the controllers in the assemblies. A controller's area is
        /// that of the area registration whose namespace holds the controller's namespace.
        /// </summary>
        public void Initialize(IEnumerable<Assembly> assemblies)
        {
            // Types that fail to load are skipped rather than failing the whole scan; see
            // GetLoadableTypes.
            List<Type> types = assemblies.SelectMany(GetLoadableTypes).ToList();
            // Only non-abstract registrations with a public parameterless constructor can be
            // created here; others give no area.
            List<AreaRegistration> areas = types
                .Where(t => typeof(AreaRegistration).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .Select(t => (AreaRegistration)Activator.CreateInstance(t))
                .ToList();

            // Filled locally and assigned at the end, so an exception midway leaves the previous
            // widget list in place.
            List<Widget> found = new List<Widget>();
            // The suffix check is case-sensitive; a controller named "Foocontroller" is skipped.
            foreach (Type controllerType in types.Where(t => typeof(IController).IsAssignableFrom(t) && !t.IsAbstract && t.Name.EndsWith("Controller", StringComparison.Ordinal)))
            {
                string areaName = GetAreaName(controllerType, areas);
                // E.g. "BlogController" becomes "Blog".
                string controllerName = controllerType.Name.Substring(0, controllerType.Name.Length - "Controller".Length);
                // Inherited public methods count too, so a marked action on a base controller
                // appears under each derived controller.
                foreach (MethodInfo method in controllerType.GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Only the first WidgetAttribute of a method is used.
                    WidgetAttribute attribute = (WidgetAttribute)method.GetCustomAttributes(typeof(WidgetAttribute), true).FirstOrDefault();
                    if (attribute == null)
                    {
                        continue;
                    }

                    // An ActionName attribute overrides the method name, so the widget routes to
                    // the same action name MVC uses.
                    ActionNameAttribute actionName = (ActionNameAttribute)method.GetCustomAttributes(typeof(ActionNameAttribute), true).FirstOrDefault();
                    found.Add(new Widget
                    {
                        Name = attribute.Name,
                        Description = attribute.Description,
                        Group = attribute.Group,
                        AreaName = areaName,
                        ControllerName = controllerName,
                        ActionName = actionName != null ? actionName.Name : method.Name
                    });
                }
            }

            widgets = found;
        }

        /// <summary>
        /// The widgets of the name, in the order found; none when no installed module has it.
        /// </summary>
        public IEnumerable<Widget> GetWidgets(string name)
        {
            // Names match case-insensitively; several widgets may share a name, and ToList hands
            // the caller its own copy.
            return widgets.Where(w => string.Equals(w.Name, name, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        private static string GetAreaName(Type controllerType, IEnumerable<AreaRegistration> areas)
        {
            string ns = controllerType.Namespace ?? string.Empty;
            // The longest matching namespace wins, and the added "." stops "Site.Areas.Blog" from
            // matching "Site.Areas.Blogger". E.g. for "Site.Areas.Blog.Controllers" with
            // registrations in "Site.Areas" and "Site.Areas.Blog", the latter is chosen.
            AreaRegistration area = areas
                .Where(a => ns == a.GetType().Namespace || ns.StartsWith(a.GetType().Namespace + ".", StringComparison.Ordinal))
                .OrderByDescending(a => a.GetType().Namespace.Length)
                .FirstOrDefault();
            // No match gives an empty area name, the root.
            return area != null ? area.AreaName : string.Empty;
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // The exception's Types array holds null where a type failed to load; those are
                // dropped.
                return e.Types.Where(t => t != null);
            }
        }
    }
}
