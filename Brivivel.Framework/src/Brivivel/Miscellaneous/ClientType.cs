namespace Brivivel.Miscellaneous
{
    /// <summary>
    /// 发布途径：内容（消息、微博）从哪一类客户端发出
    /// </summary>
    public enum ClientType
    {
        /// <summary>
        /// 浏览器
        /// </summary>
        Browser = 0,

        /// <summary>
        /// 手机客户端
        /// </summary>
        Mobile = 1,

        /// <summary>
        /// 桌面客户端
        /// </summary>
        Desktop = 2,

        /// <summary>
        /// 开放接口
        /// </summary>
        Api = 3
    }
}
