// Replacement written for this project for System.Web.Optimization, a library that no registry here serves.
namespace System.Web.Optimization
{
    /// <summary>
    /// Holds the application's one bundle collection.
    /// </summary>
    public static class BundleTable
    {
        private static readonly BundleCollection bundles = new BundleCollection();

        public static BundleCollection Bundles
        {
            get { return bundles; }
        }
    }
}
