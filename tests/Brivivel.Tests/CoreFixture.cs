using System;
using System.Configuration;
using System.Linq;
using System.Reflection;
using Brivivel.Core.Components.SystemTasks;
using Brivivel.Database;
using Brivivel.Web;

namespace Brivivel.Tests
{
    /// <summary>
    /// Starts the application the way the site does: MvcApplication's own container registrations
    /// and start sequence (event modules, count registers, task scheduler) over the loaded
    /// Brivivel assemblies, against the test database of test.sh (Brivivel.Tests.dll.config).
    /// </summary>
    public class CoreFixture : IDisposable
    {
        public CoreFixture()
        {
            // Read before System.Web, which takes over the configuration under Mono, is started.
            DatabaseSettings.ConnectionString = ConfigurationManager.ConnectionStrings[DatabaseSettings.ConnectionStringName].ConnectionString;
            foreach (string file in new[] { "Brivivel.Core", "Brivivel.Framework", "Brivivel.Web" })
            {
                Assembly.Load(file);
            }
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(n => n.FullName.StartsWith("Brivivel")).ToArray();
            var application = new MvcApplication();
            foreach (string step in new[] { "InitializeDIContainer", "InitializeApplication" })
            {
                typeof(MvcApplication).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(application, new object[] { assemblies });
            }
        }

        /// <summary>
        /// Stops the task scheduler: under Mono, the runner's unload of the test domain can wait
        /// for ever on Quartz's scheduler thread.
        /// </summary>
        public void Dispose()
        {
            TaskSchedulerFactory.GetScheduler().Stop();
        }

        private static int next;

        /// <summary>A name that no other test run used.</summary>
        public static string Unique(string prefix)
        {
            return prefix + DateTime.Now.ToString("HHmmssfff") + System.Threading.Interlocked.Increment(ref next);
        }
    }
}
