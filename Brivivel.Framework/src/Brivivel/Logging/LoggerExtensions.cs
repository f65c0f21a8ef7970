/*
 * Turns calls named after a level into ILogger.Log calls, so a logger implementation needs only
 * the interface's two members.
 */
using System;
using System.Globalization;

namespace Brivivel.Logging
{
    /// <summary>
    /// Shorthands for writing to an <see cref="ILogger"/> at a given level.
    /// </summary>
    public static class LoggerExtensions
    {
        public static void Debug(this ILogger logger, string message)
        {
            logger.Log(LogLevel.Debug, null, message);
        }

        /// <summary>
        /// The enabled check comes first so that string.Format, and any work in the arguments'
        /// ToString, is skipped when Debug is off; the other shorthands leave filtering to the
        /// logger.
        /// </summary>
        public static void DebugFormat(this ILogger logger, string format, params object[] args)
        {
            if (logger.IsEnabled(LogLevel.Debug))
                logger.Log(LogLevel.Debug, null, string.Format(CultureInfo.CurrentCulture, format, args));
        }

        public static void Info(this ILogger logger, string message)
        {
            logger.Log(LogLevel.Information, null, message);
        }

        public static void Error(this ILogger logger, string message)
        {
            logger.Log(LogLevel.Error, null, message);
        }

        public static void Error(this ILogger logger, Exception exception)
        {
            // The exception's message becomes the entry's text; a null exception gives a null
            // message and does not throw here.
            logger.Log(LogLevel.Error, exception, exception == null ? null : exception.Message);
        }

        public static void Error(this ILogger logger, Exception exception, string message)
        {
            logger.Log(LogLevel.Error, exception, message);
        }
    }
}
