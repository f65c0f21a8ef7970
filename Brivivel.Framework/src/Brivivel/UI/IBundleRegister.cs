using System.Web.Optimization;

namespace Brivivel.UI
{
    /// <summary>
    /// A module's registration of its script and style bundles, run once at the site's start.
    /// </summary>
    public interface IBundleRegister
    {
        /// <summary>
        /// Adds the module's bundles to the site's bundles.
        /// </summary>
        void Register(BundleCollection bundles);
    }
}
