using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace Brivivel.Utilities
{
    /// <summary>
    /// Web helpers: mapping "~/" paths to the disk and to URLs, host of a URL, HTML and URL encoding.
    /// </summary>
    public static class WebUtility
    {
        /// <summary>
        /// 获取物理路径: "~/..." is mapped under the site's folder, a relative path is taken from the
        /// site's folder, an absolute disk path is returned as it is.
        /// </summary>
        public static string GetPhysicalFilePath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return filePath;

            if (filePath.StartsWith("~"))
            {
                if (HostingEnvironment.IsHosted)
                {
                    string mapped = HostingEnvironment.MapPath(filePath);
                    if (mapped != null)
                        return mapped;
                }

                filePath = filePath.TrimStart('~').TrimStart('/', '\\');
            }
            else if (Path.IsPathRooted(filePath))
            {
                return filePath;
            }

            string relative = filePath.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relative);
        }

        /// <summary>
        /// 把"~/"开头的虚拟路径转换成站点的绝对路径(/app/...); other URLs are returned as they are.
        /// </summary>
        public static string ResolveUrl(string relativeUrl)
        {
            if (string.IsNullOrEmpty(relativeUrl) || !relativeUrl.StartsWith("~"))
                return relativeUrl;

            string appPath = HttpRuntime.AppDomainAppVirtualPath ?? "/";
            if (!appPath.EndsWith("/"))
                appPath += "/";

            return appPath + relativeUrl.TrimStart('~').TrimStart('/');
        }

        /// <summary>
        /// 获取URL的协议、主机和端口部分(如 http://example:8080)
        /// </summary>
        public static string HostPath(Uri uri)
        {
            if (uri == null)
                return string.Empty;

            return uri.GetLeftPart(UriPartial.Authority);
        }

        /// <summary>
        /// Html编码
        /// </summary>
        public static string HtmlEncode(string rawContent)
        {
            return HttpUtility.HtmlEncode(rawContent);
        }

        /// <summary>
        /// Url编码(UTF-8)
        /// </summary>
        public static string UrlEncode(string urlToEncode)
        {
            return HttpUtility.UrlEncode(urlToEncode);
        }

        /// <summary>
        /// Url解码(UTF-8)
        /// </summary>
        public static string UrlDecode(string urlToDecode)
        {
            return HttpUtility.UrlDecode(urlToDecode);
        }
    }
}
