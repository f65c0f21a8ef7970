// Replacement written for this project for System.Web.Optimization, a library that no registry here serves.
namespace System.Web.Optimization
{
    /// <summary>
    /// A bundle of script files.
    /// </summary>
    public class ScriptBundle : Bundle
    {
        public ScriptBundle(string virtualPath) : base(virtualPath)
        {
        }
    }
}
