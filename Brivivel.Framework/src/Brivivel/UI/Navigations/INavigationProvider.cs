using System.Web.Routing;

namespace Brivivel.UI.Navigations
{
    /// <summary>
    /// A module's contribution to one named menu; NavigationManager gathers the items of every
    /// provider of a menu.
    /// </summary>
    public interface INavigationProvider
    {
        /// <summary>
        /// The name of the menu this provider adds to.
        /// </summary>
        string MenuName { get; }

        /// <summary>
        /// Adds the provider's items; routeValues carry the context the menu is built for (for
        /// example an owner's id), or null.
        /// </summary>
        void BuildMenu(NavigationBuilder builder, RouteValueDictionary routeValues = null);
    }
}
