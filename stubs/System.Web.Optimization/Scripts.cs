// Replacement written for this project for System.Web.Optimization, a library that no registry here serves.
namespace System.Web.Optimization
{
    /// <summary>
    /// Writes script tags for bundles or script files.
    /// </summary>
    public static class Scripts
    {
        /// <summary>
        /// One script tag for each file of the bundles (or each file) that exists; missing files
        /// write nothing.
        /// </summary>
        public static IHtmlString Render(params string[] paths)
        {
            return TagWriter.Render("<script src=\"{0}\"></script>", paths);
        }
    }
}
