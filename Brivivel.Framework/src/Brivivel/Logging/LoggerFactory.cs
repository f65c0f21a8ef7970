/*
 * Picks an ILoggerFactoryAdapter for each GetLogger call: the one registered in the container if
 * there is one, otherwise a log4net adapter made once here.
 */
using Autofac;
using Brivivel.Environment;
using Brivivel.Logging.Log4Net;

namespace Brivivel.Logging
{
    /// <summary>
    /// Gives the application's logger through the registered <see cref="ILoggerFactoryAdapter"/>
    /// (log4net when none is registered yet).
    /// </summary>
    public static class LoggerFactory
    {
        private const string DefaultLoggerName = "Brivivel";
        private static readonly object lockObject = new object();
        private static ILoggerFactoryAdapter fallbackAdapter;

        /// <summary>
        /// 获取默认Logger
        /// </summary>
        public static ILogger GetLogger()
        {
            // Every entry goes under the one name Brivivel, so log4net settings for that name
            // apply to all of them.
            return GetAdapter().GetLogger(DefaultLoggerName);
        }

        private static ILoggerFactoryAdapter GetAdapter()
        {
            ILoggerFactoryAdapter adapter;
            // The container is asked on every call, so once it holds an adapter, that adapter is
            // used instead of the fallback.
            if (DIContainer.Container != null && DIContainer.Container.TryResolve<ILoggerFactoryAdapter>(out adapter))
                return adapter;

            // With no container or no registered adapter, one log4net adapter is made under the
            // lock and reused by later calls.
            lock (lockObject)
            {
                if (fallbackAdapter == null)
                    fallbackAdapter = new Log4NetLoggerFactoryAdapter();
                return fallbackAdapter;
            }
        }
    }
}
