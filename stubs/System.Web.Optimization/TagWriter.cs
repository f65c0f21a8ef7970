// Replacement written for this project for System.Web.Optimization, a library that no registry here serves.
using System.Collections.Generic;
using System.Text;

namespace System.Web.Optimization
{
    /// <summary>
    /// Writes one tag for each existing file behind the given paths; a path is a bundle's path or
    /// a file's own path.
    /// </summary>
    internal static class TagWriter
    {
        public static IHtmlString Render(string tagFormat, string[] paths)
        {
            StringBuilder html = new StringBuilder();
            foreach (string path in paths)
            {
                foreach (string file in ResolveFiles(path))
                {
                    string url = file.StartsWith("~") ? VirtualPathUtility.ToAbsolute(file) : file;
                    html.AppendFormat(tagFormat, HttpUtility.HtmlAttributeEncode(url));
                    html.Append("\r\n");
                }
            }

            return new HtmlString(html.ToString());
        }

        private static IEnumerable<string> ResolveFiles(string path)
        {
            Bundle bundle = BundleTable.Bundles.GetBundleFor(path);
            if (bundle != null)
            {
                return bundle.GetExistingFiles();
            }

            if (!path.StartsWith("~"))
            {
                // An absolute or outside address is written as it is.
                return new[] { path };
            }

            return new Bundle(path).Include(path).GetExistingFiles();
        }
    }
}
