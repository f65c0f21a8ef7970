using System;
using System.Drawing;
using System.IO;
using Brivivel.Imaging.Filters;

namespace Brivivel.FileSystem
{
    /// <summary>
    /// Keeps uploaded files (attachments, avatars, resized images) under a root folder, and gives
    /// their disk paths and their URLs.
    /// </summary>
    public interface IStoreProvider
    {
        /// <summary>
        /// 直连访问的根Url(null or empty when the files are not served from a URL of their own)
        /// </summary>
        string DirectlyRootUrl { get; }

        /// <summary>
        /// 存储根目录的物理路径
        /// </summary>
        string StoreRootPath { get; }

        /// <summary>
        /// 添加或更新文件, written from the start of the stream.
        /// </summary>
        IStoreFile AddOrUpdateFile(string relativePath, string fileName, Stream contentStream);

        /// <summary>
        /// 获取文件; null when there is none.
        /// </summary>
        IStoreFile GetFile(string relativePath, string fileName);

        /// <summary>
        /// 删除文件(nothing when there is none)
        /// </summary>
        void DeleteFile(string relativePath, string fileName);

        /// <summary>
        /// 获取文件的完整物理路径
        /// </summary>
        string GetFullLocalPath(string relativePath, string fileName);

        /// <summary>
        /// 获取文件的直连Url
        /// </summary>
        string GetDirectlyUrl(string relativeFileName);

        /// <summary>
        /// 获取文件的直连Url with a version mark, so browsers fetch it again after the given time
        /// </summary>
        string GetDirectlyUrl(string relativeFileName, DateTime lastModified);

        /// <summary>
        /// 获取文件夹中文件的直连Url
        /// </summary>
        string GetDirectlyUrl(string relativePath, string fileName);

        /// <summary>
        /// 把多个目录连接为一个相对路径
        /// </summary>
        string JoinDirectory(params string[] directoryParts);

        /// <summary>
        /// 获取缩放后图片的文件名(the name stays in its folder, the size and method go before the extension)
        /// </summary>
        string GetSizeImageName(string filename, Size size, ResizeMethod resizeMethod);
    }
}
