/*
 * Adds EmailOutboxUseCount to CountTypes. It returns the fixed counter name that
 * EmailCountRegister reports as its CountType.
 */
using Brivivel.Core.Components.Counting;

namespace Brivivel.Core.Components.Email
{
    /// <summary>
    /// 邮箱空间计数类型扩展方法类。
    /// </summary>
    public static class CountTypesExtensions  
    {
        /// <summary>
        /// 邮箱文件夹使用计数。
        /// </summary>
        public static string EmailOutboxUseCount(this CountTypes countTypes)
        {
            return "EmailOutboxUseCount";
        }
    }
}
