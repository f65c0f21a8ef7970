/*
 * Maps each LogLevel onto the matching level of the wrapped log4net ILog, both for the enabled
 * check and for writing an entry.
 */
using System;
using log4net;

namespace Brivivel.Logging.Log4Net
{
    /// <summary>
    /// <see cref="ILogger"/> writing to a log4net logger.
    /// </summary>
    public class Log4NetLogger : ILogger
    {
        private readonly ILog log;

        public Log4NetLogger(ILog log)
        {
            this.log = log;
        }

        public bool IsEnabled(LogLevel level)
        {
            // Warn has the same value as Warning, so it lands in the Warning case; Fatal and any
            // value outside the enum fall to the default and count as Fatal.
            switch (level)
            {
                case LogLevel.Debug:
                    return log.IsDebugEnabled;
                case LogLevel.Information:
                    return log.IsInfoEnabled;
                case LogLevel.Warning:
                    return log.IsWarnEnabled;
                case LogLevel.Error:
                    return log.IsErrorEnabled;
                default:
                    return log.IsFatalEnabled;
            }
        }

        public void Log(LogLevel level, Exception exception, string message)
        {
            // Uses the same mapping as IsEnabled, so an entry goes to the log4net level whose
            // check that method reports; log4net takes the message first and the possibly null
            // exception second.
            switch (level)
            {
                case LogLevel.Debug:
                    log.Debug(message, exception);
                    break;
                case LogLevel.Information:
                    log.Info(message, exception);
                    break;
                case LogLevel.Warning:
                    log.Warn(message, exception);
                    break;
                case LogLevel.Error:
                    log.Error(message, exception);
                    break;
                default:
                    log.Fatal(message, exception);
                    break;
            }
        }
    }
}
