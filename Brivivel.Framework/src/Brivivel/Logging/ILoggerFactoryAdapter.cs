namespace Brivivel.Logging
{
    /// <summary>
    /// Hands out loggers of one logging library; registered in the container for <see cref="LoggerFactory"/>.
    /// </summary>
    public interface ILoggerFactoryAdapter
    {
        /// <summary>
        /// 获取指定名称的Logger
        /// </summary>
        ILogger GetLogger(string loggerName);
    }
}
