// Replacement written for this project for System.Web.Optimization, a library that no registry here serves.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Hosting;

namespace System.Web.Optimization
{
    /// <summary>
    /// A named list of files (application-relative paths such as "~/Scripts/site.js") that a page
    /// writes out together under the bundle's own path.
    /// </summary>
    public class Bundle
    {
        private readonly List<string> includes = new List<string>();

        public Bundle(string virtualPath)
        {
            Path = virtualPath;
        }

        /// <summary>
        /// The bundle's own path, by which views ask for it.
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// Adds files; a "*" in a file name stands for any text.
        /// </summary>
        public virtual Bundle Include(params string[] virtualPaths)
        {
            includes.AddRange(virtualPaths);
            return this;
        }

        /// <summary>
        /// Adds one file. The files are written out one by one, so the transforms never need to run.
        /// </summary>
        public virtual Bundle Include(string virtualPath, params IItemTransform[] transforms)
        {
            includes.Add(virtualPath);
            return this;
        }

        /// <summary>
        /// The application-relative paths of the included files that exist on disk, in the order
        /// they were included; a wildcard is expanded in name order.
        /// </summary>
        internal IEnumerable<string> GetExistingFiles()
        {
            List<string> files = new List<string>();
            foreach (string include in includes)
            {
                string folder = VirtualPathUtility.GetDirectory(include);
                string fileName = VirtualPathUtility.GetFileName(include);
                string physicalFolder = HostingEnvironment.MapPath(folder);
                if (physicalFolder == null || !Directory.Exists(physicalFolder))
                {
                    continue;
                }

                if (fileName.Contains("*"))
                {
                    foreach (string file in Directory.GetFiles(physicalFolder, fileName).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
                    {
                        AddOnce(files, folder + System.IO.Path.GetFileName(file));
                    }
                }
                else if (File.Exists(System.IO.Path.Combine(physicalFolder, fileName)))
                {
                    AddOnce(files, include);
                }
            }

            return files;
        }

        private static void AddOnce(List<string> files, string virtualPath)
        {
            if (!files.Contains(virtualPath, StringComparer.OrdinalIgnoreCase))
            {
                files.Add(virtualPath);
            }
        }
    }
}
