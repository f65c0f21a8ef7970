using System.Collections.Generic;
using Brivivel.UI.Navigations;

namespace Brivivel.Mvc.Page
{
    /// <summary>
    /// What one request's page shows around its content: the title and the side menu. One
    /// instance for each request; the site's name is one for all.
    /// </summary>
    public class PageManager
    {
        /// <summary>
        /// The site's name, shown after every page title.
        /// </summary>
        public static string SiteName { get; set; }

        /// <summary>
        /// The page's own title (set by <see cref="PageTitleAttribute"/>), or null.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The title for the page's title tag: "Title - SiteName", or the site's name alone.
        /// </summary>
        public string FullTitle
        {
            get { return string.IsNullOrEmpty(Title) ? SiteName : Title + " - " + SiteName; }
        }

        /// <summary>
        /// The side menu of the page, or null for a page without one.
        /// </summary>
        public IEnumerable<MenuItem> ChildMenu { get; set; }
    }
}
