// Replacement written for this project for System.Web.Optimization, a library that no registry here serves.
namespace System.Web.Optimization
{
    /// <summary>
    /// A bundle of style sheets.
    /// </summary>
    public class StyleBundle : Bundle
    {
        public StyleBundle(string virtualPath) : base(virtualPath)
        {
        }
    }
}
