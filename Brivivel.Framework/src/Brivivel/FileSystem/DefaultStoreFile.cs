/*
 * Exposes a file on disk through IStoreFile by reading its name, path, size and time from a
 * FileInfo that the provider supplies. FileInfo caches its state once first read, so Size and
 * LastModified can be stale after the file changes.
 */
using System;
using System.IO;

namespace Brivivel.FileSystem
{
    /// <summary>
    /// A stored file on a disk (local or a file server's share).
    /// </summary>
    public class DefaultStoreFile : IStoreFile
    {
        private readonly FileInfo fileInfo;

        public DefaultStoreFile(string relativePath, FileInfo fileInfo)
        {
            this.RelativePath = relativePath;
            this.fileInfo = fileInfo;
        }

        public string Name
        {
            get { return fileInfo.Name; }
        }

        public string RelativePath { get; private set; }

        /// <summary>
        /// 文件在磁盘上的完整路径
        /// </summary>
        public string FullLocalPath
        {
            get { return fileInfo.FullName; }
        }

        public long Size
        {
            get { return fileInfo.Length; }
        }

        public DateTime LastModified
        {
            get { return fileInfo.LastWriteTime; }
        }

        public Stream OpenReadStream()
        {
            // FileMode.Open throws when the file is gone; FileShare.Read allows other readers but
            // no writers while the stream is open, and the caller must dispose it.
            return fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
        }
    }
}
