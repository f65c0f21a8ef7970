namespace Brivivel.Core.Components.Counting
{
    /// <summary>
    /// 计数类型。其他组件用扩展方法添加各自的计数类型。
    /// </summary>
    public class CountTypes
    {
        static CountTypes _instance = new CountTypes();

        /// <summary>
        /// 获取 CountTypes 实例。
        /// </summary>
        public static CountTypes Instance()
        {
            return _instance;
        }

        private CountTypes() { }

        /// <summary>
        /// 浏览数
        /// </summary>
        public string HitCount()
        {
            return "HitCount";
        }

        /// <summary>
        /// 下载数
        /// </summary>
        public string DownloadCount()
        {
            return "DownloadCount";
        }

        /// <summary>
        /// 威望积分计数
        /// </summary>
        public string ReputationPointCount()
        {
            return "ReputationPointCount";
        }
    }
}
