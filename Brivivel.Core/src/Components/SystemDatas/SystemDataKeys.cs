/*
 * The one shared instance is created when the type is first used, and key extension methods are
 * called on it.
 */
namespace Brivivel.Core.Components.SystemDatas
{
    /// <summary>
    /// 系统数据Key。各组件用扩展方法添加各自的Key。
    /// </summary>
    public class SystemDataKeys
    {
        static SystemDataKeys _instance = new SystemDataKeys();

        /// <summary>
        /// 获取 SystemDataKeys 实例。
        /// </summary>
        public static SystemDataKeys Instance()
        {
            return _instance;
        }

        private SystemDataKeys() { }
    }
}
