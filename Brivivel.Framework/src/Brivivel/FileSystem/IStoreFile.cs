using System;
using System.IO;

namespace Brivivel.FileSystem
{
    /// <summary>
    /// A file kept by an <see cref="IStoreProvider"/>.
    /// </summary>
    public interface IStoreFile
    {
        /// <summary>
        /// 文件名
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 相对存储根目录的文件夹路径
        /// </summary>
        string RelativePath { get; }

        /// <summary>
        /// 文件大小(字节)
        /// </summary>
        long Size { get; }

        /// <summary>
        /// 最后修改时间
        /// </summary>
        DateTime LastModified { get; }

        /// <summary>
        /// 打开文件用于读取
        /// </summary>
        Stream OpenReadStream();
    }
}
