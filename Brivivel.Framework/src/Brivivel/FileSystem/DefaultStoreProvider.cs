using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Brivivel.Imaging.Filters;
using Brivivel.Utilities;

namespace Brivivel.FileSystem
{
    /// <summary>
    /// Keeps the files on a disk: under a folder of the site (a "~/..." path, served by the site
    /// itself), or under a file server's root path with the URL that serves it.
    /// </summary>
    public class DefaultStoreProvider : IStoreProvider
    {
        /// <summary>
        /// 本地存储: storeRootPath is a "~/..." path of the site or a folder on the disk.
        /// </summary>
        public DefaultStoreProvider(string storeRootPath)
        {
            this.StoreRootPath = WebUtility.GetPhysicalFilePath(storeRootPath);
            this.DirectlyRootUrl = GetSiteUrl(storeRootPath, this.StoreRootPath);
        }

        /// <summary>
        /// 文件服务器存储: the files go to storeRootPath (the server's share as this machine sees
        /// it) and are served from directlyRootUrl. The share's user name and password are not
        /// needed to reach it by its path here.
        /// </summary>
        public DefaultStoreProvider(string storeRootPath, string directlyRootUrl, string username, string password)
        {
            this.StoreRootPath = WebUtility.GetPhysicalFilePath(storeRootPath);
            this.DirectlyRootUrl = string.IsNullOrEmpty(directlyRootUrl) ? GetSiteUrl(storeRootPath, this.StoreRootPath) : directlyRootUrl.TrimEnd('/');
        }

        public string DirectlyRootUrl { get; private set; }

        public string StoreRootPath { get; private set; }

        public IStoreFile AddOrUpdateFile(string relativePath, string fileName, Stream contentStream)
        {
            string fullPath = GetFullLocalPath(relativePath, fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));

            if (contentStream.CanSeek)
                contentStream.Position = 0;

            using (FileStream fileStream = new FileStream(fullPath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                contentStream.CopyTo(fileStream);
            }

            if (contentStream.CanSeek)
                contentStream.Position = 0;

            return new DefaultStoreFile(NormalizePath(relativePath), new FileInfo(fullPath));
        }

        public IStoreFile GetFile(string relativePath, string fileName)
        {
            FileInfo fileInfo = new FileInfo(GetFullLocalPath(relativePath, fileName));
            if (!fileInfo.Exists)
                return null;

            return new DefaultStoreFile(NormalizePath(relativePath), fileInfo);
        }

        public void DeleteFile(string relativePath, string fileName)
        {
            string fullPath = GetFullLocalPath(relativePath, fileName);
            if (File.Exists(fullPath))
                File.Delete(fullPath);
        }

        public string GetFullLocalPath(string relativePath, string fileName)
        {
            return Path.Combine(StoreRootPath, NormalizePath(relativePath), fileName ?? string.Empty);
        }

        public string GetDirectlyUrl(string relativeFileName)
        {
            string relativeUrl = NormalizePath(relativeFileName).Replace(Path.DirectorySeparatorChar, '/');
            return (DirectlyRootUrl ?? string.Empty) + "/" + relativeUrl;
        }

        public string GetDirectlyUrl(string relativeFileName, DateTime lastModified)
        {
            return GetDirectlyUrl(relativeFileName) + "?lm=" + lastModified.Ticks;
        }

        public string GetDirectlyUrl(string relativePath, string fileName)
        {
            return GetDirectlyUrl(JoinDirectory(relativePath, fileName));
        }

        public string JoinDirectory(params string[] directoryParts)
        {
            return string.Join(Path.DirectorySeparatorChar.ToString(),
                directoryParts.Where(p => !string.IsNullOrEmpty(p)).Select(p => NormalizePath(p)).Where(p => p.Length > 0));
        }

        public string GetSizeImageName(string filename, Size size, ResizeMethod resizeMethod)
        {
            string mark = string.Format("-{0}x{1}-{2}", size.Width, size.Height, resizeMethod.ToString().ToLowerInvariant());
            int dotIndex = filename.LastIndexOf('.');
            int separatorIndex = filename.LastIndexOfAny(new[] { '/', '\\' });
            if (dotIndex <= separatorIndex + 1)
                return filename + mark;

            return filename.Substring(0, dotIndex) + mark + filename.Substring(dotIndex);
        }

        /// <summary>
        /// A relative path with this system's separator and without separators at its ends.
        /// </summary>
        private static string NormalizePath(string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath))
                return string.Empty;

            return relativePath.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar).Trim(Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// The site URL of a root that is a "~/..." path or a folder inside the site; empty otherwise.
        /// </summary>
        private static string GetSiteUrl(string storeRootPath, string physicalRootPath)
        {
            if (string.IsNullOrEmpty(storeRootPath))
                return string.Empty;

            if (storeRootPath.StartsWith("~"))
                return WebUtility.ResolveUrl(storeRootPath).TrimEnd('/');

            string siteRoot = WebUtility.GetPhysicalFilePath("~/");
            string fullRoot = Path.GetFullPath(physicalRootPath);
            if (!fullRoot.StartsWith(siteRoot, StringComparison.OrdinalIgnoreCase))
                return string.Empty;

            string relative = fullRoot.Substring(siteRoot.Length).Replace('\\', '/').Trim('/');
            return WebUtility.ResolveUrl("~/" + relative).TrimEnd('/');
        }
    }
}
