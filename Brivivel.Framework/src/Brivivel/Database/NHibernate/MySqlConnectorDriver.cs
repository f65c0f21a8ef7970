using System.Data.Common;
using MySqlConnector;
using NHibernate.Driver;
using NHibernate.Engine;

namespace Brivivel.Database.NHibernate
{
    /// <summary>
    /// NHibernate driver that talks to MariaDB through MySqlConnector (NHibernate's own MySQL
    /// driver looks for MySql.Data).
    /// </summary>
    public class MySqlConnectorDriver : DriverBase
    {
        public override DbConnection CreateConnection()
        {
            return new MySqlConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new MySqlCommand();
        }

        public override bool UseNamedPrefixInSql
        {
            get { return true; }
        }

        public override bool UseNamedPrefixInParameter
        {
            get { return true; }
        }

        public override string NamedPrefix
        {
            get { return "@"; }
        }

        /// <summary>A MySQL connection reads one result at a time.</summary>
        public override bool SupportsMultipleOpenReaders
        {
            get { return false; }
        }

        public override bool SupportsMultipleQueries
        {
            get { return true; }
        }

        /// <summary>Batched queries (futures) go in one command, as MySQL allows.</summary>
        public override IResultSetsCommand GetResultSetsCommand(ISessionImplementor session)
        {
            return new BasicResultSetsCommand(session);
        }

        public override bool RequiresTimeSpanForTime
        {
            get { return true; }
        }
    }
}
