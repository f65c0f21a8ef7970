namespace Brivivel.Core.Components.Requests
{
    /// <summary>
    /// 请求状态
    /// </summary>
    public enum RequestStatus
    {
        /// <summary>
        /// 未处理
        /// </summary>
        Unhandled = 0,
        /// <summary>
        /// 接受
        /// </summary>
        Accept = 1,
        /// <summary>
        /// 拒绝
        /// </summary>
        Refuse = 2,
        /// <summary>
        /// 接受（同 Accept）
        /// </summary>
        Accepted = Accept,
        /// <summary>
        /// 拒绝（同 Refuse）
        /// </summary>
        Refused = Refuse
    }
}
