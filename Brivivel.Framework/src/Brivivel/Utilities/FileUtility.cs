namespace Brivivel.Utilities
{
    /// <summary>
    /// File name helpers.
    /// </summary>
    public static class FileUtility
    {
        /// <summary>
        /// 获取不含扩展名的文件名(a.b.txt gives a.b)
        /// </summary>
        public static string GetFileNameWithoutExtension(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return fileName;

            int index = fileName.LastIndexOf('.');
            return index > 0 ? fileName.Substring(0, index) : fileName;
        }

        /// <summary>
        /// 获取小写且不含"."的扩展名(a.TXT gives txt; none gives an empty string)
        /// </summary>
        public static string GetFileExtension(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return string.Empty;

            int index = fileName.LastIndexOf('.');
            if (index < 0 || index == fileName.Length - 1)
                return string.Empty;

            return fileName.Substring(index + 1).ToLowerInvariant();
        }
    }
}
