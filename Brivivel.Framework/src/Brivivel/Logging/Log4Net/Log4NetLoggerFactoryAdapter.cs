/*
 * Sets up log4net once per process and hands out ILogger wrappers over loggers of this assembly's
 * repository. The first constructor call configures the repository. It uses the app config's
 * log4net section when there is one, and otherwise builds a rolling file appender in code. Later
 * instances and every GetLogger call reuse that setup.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using log4net.Repository;
using log4net.Repository.Hierarchy;

namespace Brivivel.Logging.Log4Net
{
    /// <summary>
    /// Logger factory on log4net: configured from the app config's log4net section when it has one,
    /// otherwise writing to App_Data/Logs/log.txt under the application's folder.
    /// </summary>
    public class Log4NetLoggerFactoryAdapter : ILoggerFactoryAdapter
    {
        /// <summary>
        /// The lock and the static flag make repeated or concurrent constructions configure the
        /// shared repository only once.
        /// </summary>
        private static readonly object lockObject = new object();
        private static bool configured;
        private readonly Assembly repositoryAssembly = typeof(Log4NetLoggerFactoryAdapter).Assembly;

        public Log4NetLoggerFactoryAdapter()
        {
            lock (lockObject)
            {
                if (!configured)
                {
                    Configure(LogManager.GetRepository(repositoryAssembly));
                    configured = true;
                }
            }
        }

        /// <summary>
        /// 获取指定名称的Logger
        /// </summary>
        public ILogger GetLogger(string loggerName)
        {
            return new Log4NetLogger(LogManager.GetLogger(repositoryAssembly, loggerName));
        }

        private static void Configure(ILoggerRepository repository)
        {
            object section = null;
            try
            {
                // A malformed configuration file throws here; it is treated as having no section,
                // so logging still falls back to the file set up below.
                section = ConfigurationManager.GetSection("log4net");
            }
            catch (ConfigurationErrorsException)
            {
            }

            if (section != null)
            {
                XmlConfigurator.Configure(repository);
                return;
            }

            PatternLayout layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline%exception");
            layout.ActivateOptions();

            RollingFileAppender appender = new RollingFileAppender();
            // Under size rolling the current file keeps the name log.txt, and at most 10 older
            // files of about 10MB each are kept beside it.
            appender.File = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "Logs", "log.txt");
            appender.AppendToFile = true;
            appender.RollingStyle = RollingFileAppender.RollingMode.Size;
            appender.MaxSizeRollBackups = 10;
            appender.MaximumFileSize = "10MB";
            appender.StaticLogFileName = true;
            // MinimalLock holds the file only while an entry is written, so more than one process
            // can append to it.
            appender.LockingModel = new FileAppender.MinimalLock();
            appender.Layout = layout;
            appender.ActivateOptions();

            Hierarchy hierarchy = (Hierarchy)repository;
            hierarchy.Root.AddAppender(appender);
            // Under this default setup, Debug entries are dropped and Info and higher levels are
            // written.
            hierarchy.Root.Level = log4net.Core.Level.Info;
            hierarchy.Configured = true;
        }
    }
}
