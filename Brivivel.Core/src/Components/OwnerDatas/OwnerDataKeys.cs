namespace Brivivel.Core.Components.OwnerDatas
{
    /// <summary>
    /// 拥有者数据Key。其他组件用扩展方法添加各自的Key。
    /// </summary>
    public class OwnerDataKeys
    {
        static OwnerDataKeys _instance = new OwnerDataKeys();

        /// <summary>
        /// 获取 OwnerDataKeys 实例。
        /// </summary>
        public static OwnerDataKeys Instance()
        {
            return _instance;
        }

        private OwnerDataKeys() { }

        /// <summary>
        /// 知识数
        /// </summary>
        public string KnowledgeCount()
        {
            return "KnowledgeCount";
        }
    }
}
