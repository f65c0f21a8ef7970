namespace Brivivel.Logging
{
    /// <summary>
    /// Level of a log entry.
    /// </summary>
    public enum LogLevel
    {
        Debug,
        Information,
        Warning,
        Error,
        Fatal,
        /// <summary>
        /// Same as <see cref="Warning"/>.
        /// </summary>
        Warn = Warning
    }
}
