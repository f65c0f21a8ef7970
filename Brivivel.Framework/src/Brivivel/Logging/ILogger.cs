using System;

namespace Brivivel.Logging
{
    /// <summary>
    /// A logger; Debug, Info, Error and the other shorthands are in <see cref="LoggerExtensions"/>.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Whether entries of this level are written.
        /// </summary>
        bool IsEnabled(LogLevel level);

        /// <summary>
        /// Writes one entry; exception may be null.
        /// </summary>
        void Log(LogLevel level, Exception exception, string message);
    }
}
