using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Mapping.Attributes;
using NHibernate.Metadata;

namespace Brivivel.Database.NHibernate
{
    /// <summary>
    /// Holds the NHibernate session factory for the mapped entities of the given assemblies (their
    /// NHibernate.Mapping.Attributes turned into hbm mappings; MySQL dialect, MySqlConnector,
    /// DatabaseSettings' connection string), and one session for each web request (each thread
    /// outside a request), opened on first use and ended by CloseSession.
    /// </summary>
    public class SessionManager
    {
        private const string SessionKey = "Brivivel.Database.NHibernate.Session";

        [ThreadStatic]
        private static ISession threadSession;

        private readonly Lazy<ISessionFactory> sessionFactory;

        public SessionManager(IEnumerable<Assembly> assemblies)
        {
            List<Assembly> mappedAssemblies = assemblies.ToList();
            sessionFactory = new Lazy<ISessionFactory>(() => BuildSessionFactory(mappedAssemblies));
        }

        /// <summary>The session factory, built on first use.</summary>
        public ISessionFactory SessionFactory
        {
            get { return sessionFactory.Value; }
        }

        /// <summary>The session of the current request (or thread), opened when there is none.</summary>
        public ISession GetSession()
        {
            ISession session = CurrentSession;
            if (session == null || !session.IsOpen)
            {
                session = SessionFactory.OpenSession();
                CurrentSession = session;
            }
            return session;
        }

        /// <summary>Rolls back the current session's open transaction, if there is one.</summary>
        public void RollBackTransaction()
        {
            ISession session = CurrentSession;
            if (session != null && session.IsOpen && session.Transaction != null && session.Transaction.IsActive)
            {
                session.Transaction.Rollback();
            }
        }

        /// <summary>Closes the current session, if one is open.</summary>
        public void CloseSession()
        {
            ISession session = CurrentSession;
            CurrentSession = null;
            if (session != null && session.IsOpen)
            {
                session.Close();
            }
        }

        /// <summary>The identifier type of a mapped entity, or null when it is not mapped.</summary>
        public Type GetIdentifierType(Type entityType)
        {
            IClassMetadata metadata = SessionFactory.GetClassMetadata(entityType);
            return metadata != null ? metadata.IdentifierType.ReturnedClass : null;
        }

        private static ISession CurrentSession
        {
            get
            {
                HttpContext context = HttpContext.Current;
                return context != null ? context.Items[SessionKey] as ISession : threadSession;
            }
            set
            {
                HttpContext context = HttpContext.Current;
                if (context != null)
                {
                    context.Items[SessionKey] = value;
                }
                else
                {
                    threadSession = value;
                }
            }
        }

        private static ISessionFactory BuildSessionFactory(IEnumerable<Assembly> assemblies)
        {
            var configuration = new Configuration();
            configuration.SetProperty(global::NHibernate.Cfg.Environment.ConnectionProvider, typeof(global::NHibernate.Connection.DriverConnectionProvider).AssemblyQualifiedName);
            configuration.SetProperty(global::NHibernate.Cfg.Environment.ConnectionDriver, typeof(MySqlConnectorDriver).AssemblyQualifiedName);
            configuration.SetProperty(global::NHibernate.Cfg.Environment.Dialect, typeof(global::NHibernate.Dialect.MySQL5Dialect).AssemblyQualifiedName);
            configuration.SetProperty(global::NHibernate.Cfg.Environment.ConnectionString, DatabaseSettings.ConnectionString);
            // Reserved words are not read from the database; no mapped column needs quoting.
            configuration.SetProperty(global::NHibernate.Cfg.Environment.Hbm2ddlKeyWords, "none");

            foreach (Assembly assembly in assemblies.Distinct())
            {
                if (!HasMappedClasses(assembly))
                {
                    continue;
                }
                using (MemoryStream mapping = HbmSerializer.Default.Serialize(assembly))
                {
                    configuration.AddInputStream(mapping);
                }
            }
            return configuration.BuildSessionFactory();
        }

        private static bool HasMappedClasses(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes().Any(t => t.IsDefined(typeof(ClassAttribute), false));
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Any(t => t != null && t.IsDefined(typeof(ClassAttribute), false));
            }
        }
    }
}
