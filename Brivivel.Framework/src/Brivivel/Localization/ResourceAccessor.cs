using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Brivivel.Localization
{
    /// <summary>
    /// Reads the site's strings from the resource set named at start (Brivivel.Web.Resources.Resource).
    /// </summary>
    public static class ResourceAccessor
    {
        private static ResourceManager resourceManager;

        /// <summary>
        /// 初始化: the base name of the resources and the assembly that embeds them.
        /// </summary>
        public static void Initialize(string baseName, Assembly assembly)
        {
            resourceManager = new ResourceManager(baseName, assembly);
        }

        /// <summary>
        /// 获取资源字符串 for the current UI culture; the key itself when it has no entry.
        /// </summary>
        public static string GetString(string resourceKey)
        {
            string value = resourceManager == null ? null : resourceManager.GetString(resourceKey, CultureInfo.CurrentUICulture);
            return value ?? resourceKey;
        }
    }
}
