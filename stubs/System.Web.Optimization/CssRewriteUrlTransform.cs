// Replacement written for this project for System.Web.Optimization, a library that no registry here serves.
using System.Text.RegularExpressions;

namespace System.Web.Optimization
{
    /// <summary>
    /// Rewrites the relative url(...) references of a style sheet to absolute ones, taken from the
    /// style sheet's own folder, so they still resolve when the sheet is served from elsewhere.
    /// </summary>
    public class CssRewriteUrlTransform : IItemTransform
    {
        private static readonly Regex UrlPattern = new Regex(@"url\(\s*(['""]?)(?<url>[^'""\)]+)\1\s*\)", RegexOptions.IgnoreCase);

        public string Process(string includedVirtualPath, string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            string folder = VirtualPathUtility.GetDirectory(includedVirtualPath);
            return UrlPattern.Replace(input, match =>
            {
                string url = match.Groups["url"].Value.Trim();
                if (url.StartsWith("/") || url.StartsWith("data:", StringComparison.OrdinalIgnoreCase) || url.Contains("://"))
                {
                    return match.Value;
                }

                string absolute = VirtualPathUtility.ToAbsolute(VirtualPathUtility.Combine(folder, url));
                return "url(" + absolute + ")";
            });
        }
    }
}
