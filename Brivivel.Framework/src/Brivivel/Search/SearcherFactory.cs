using System;
using System.Collections.Concurrent;
using System.IO;

namespace Brivivel.Search
{
    /// <summary>
    /// Hands out one search engine for each index folder, so that every searcher of an index
    /// shares the single writer that Lucene allows on it.
    /// </summary>
    public static class SearcherFactory
    {
        private static readonly ConcurrentDictionary<string, ISearchEngine> engines =
            new ConcurrentDictionary<string, ISearchEngine>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The engine of the index in indexPath, a virtual path ("~/App_Data/IndexFiles/User")
        /// under the application's folder or a physical one.
        /// </summary>
        public static ISearchEngine GetSearchEngine(string indexPath)
        {
            return engines.GetOrAdd(indexPath, path => new SearchEngine(GetPhysicalPath(path)));
        }

        private static string GetPhysicalPath(string path)
        {
            if (path.StartsWith("~"))
            {
                string relative = path.TrimStart('~', '/', '\\').Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relative);
            }
            return Path.GetFullPath(path);
        }
    }
}
