using System;
using System.Configuration;

namespace Brivivel.Database
{
    /// <summary>
    /// The connection string of the application's database, for PetaPoco and NHibernate alike:
    /// the one set from code, else the "DefaultConnectionString" entry of the configuration's
    /// connectionStrings.
    /// </summary>
    public static class DatabaseSettings
    {
        /// <summary>The name of the connection string in the configuration.</summary>
        public const string ConnectionStringName = "DefaultConnectionString";

        private static string connectionString;

        /// <summary>The connection string; setting it (e.g. in tests) overrides the configuration.</summary>
        public static string ConnectionString
        {
            get
            {
                if (!string.IsNullOrEmpty(connectionString))
                {
                    return connectionString;
                }
                ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[ConnectionStringName];
                if (settings == null || string.IsNullOrEmpty(settings.ConnectionString))
                {
                    throw new InvalidOperationException("No connection string named '" + ConnectionStringName + "' is configured.");
                }
                return settings.ConnectionString;
            }
            set { connectionString = value; }
        }
    }
}
