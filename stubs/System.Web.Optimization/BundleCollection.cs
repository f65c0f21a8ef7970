// Replacement written for this project for System.Web.Optimization, a library that no registry here serves.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System.Web.Optimization
{
    /// <summary>
    /// The bundles of the application, found by their paths. A bundle added under a path that is
    /// already taken replaces the earlier one.
    /// </summary>
    public class BundleCollection : IEnumerable<Bundle>
    {
        private readonly List<Bundle> bundles = new List<Bundle>();
        private readonly object syncRoot = new object();

        public void Add(Bundle bundle)
        {
            lock (syncRoot)
            {
                bundles.RemoveAll(b => string.Equals(b.Path, bundle.Path, StringComparison.OrdinalIgnoreCase));
                bundles.Add(bundle);
            }
        }

        /// <summary>
        /// The bundle registered under the path, or null.
        /// </summary>
        public Bundle GetBundleFor(string bundleVirtualPath)
        {
            lock (syncRoot)
            {
                return bundles.FirstOrDefault(b => string.Equals(b.Path, bundleVirtualPath, StringComparison.OrdinalIgnoreCase));
            }
        }

        public IEnumerator<Bundle> GetEnumerator()
        {
            lock (syncRoot)
            {
                return bundles.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
