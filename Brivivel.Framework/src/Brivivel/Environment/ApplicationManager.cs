using System;
using System.Linq;

namespace Brivivel.Environment
{
    /// <summary>
    /// Tells which applications (module assemblies such as Brivivel.Task) the site has loaded.
    /// </summary>
    public static class ApplicationManager
    {
        /// <summary>
        /// 应用是否已安装: whether an assembly of that name is loaded.
        /// </summary>
        public static bool IsApplicationInstalled(string applicationName)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Any(a => string.Equals(a.GetName().Name, applicationName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
