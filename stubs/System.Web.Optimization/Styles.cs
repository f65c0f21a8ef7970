// Replacement written for this project for System.Web.Optimization, a library that no registry here serves.
namespace System.Web.Optimization
{
    /// <summary>
    /// Writes link tags for style bundles or style sheets.
    /// </summary>
    public static class Styles
    {
        /// <summary>
        /// One link tag for each file of the bundles (or each file) that exists; missing files
        /// write nothing.
        /// </summary>
        public static IHtmlString Render(params string[] paths)
        {
            return TagWriter.Render("<link href=\"{0}\" rel=\"stylesheet\"/>", paths);
        }
    }
}
