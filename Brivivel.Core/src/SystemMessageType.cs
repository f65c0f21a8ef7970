namespace Brivivel.Core
{
    /// <summary>系统公告类型</summary>
    public enum SystemMessageType
    {
        /// <summary>提示</summary>
        Hint = 0,
        /// <summary>成功</summary>
        Success = 1,
        /// <summary>错误</summary>
        Error = -1,
        /// <summary>消息</summary>
        Info = 2,
        /// <summary>未定义</summary>
        NotDefind = 3,
        // The names the site's controllers use for the same types.
        Succeed = Success,
        SUCCESS = Success,
        Sucess = Success,
        Failure = Error,
        Failed = Error,
        Fail = Error,
        ERROR = Error,
        Alert = Error,
        FAILBUSINESS = Error,
        VALIDATION = Error,
        HintOrCancel = Hint,
        Warning = Hint,
        Exception = Error
    }
}
