// Replacement written for this project for System.Data.SQLite: the registry's package carries its
// native part for Windows only, so these classes hand on to Mono's Mono.Data.Sqlite (libsqlite3).
// Only the members that the project calls.
using System.Data;
using Mono.Data.Sqlite;

namespace System.Data.SQLite
{
    public class SQLiteConnectionStringBuilder
    {
        private readonly SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();

        public string DataSource
        {
            get { return builder.DataSource; }
            set { builder.DataSource = value; }
        }

        public override string ToString()
        {
            return builder.ToString();
        }
    }

    /// <summary>
    /// Unlike System.Data.SQLite, whose SQLiteConnection derives from DbConnection, this class
    /// implements only IDisposable, so it cannot be passed where a DbConnection or IDbConnection is
    /// expected.
    /// </summary>
    public class SQLiteConnection : IDisposable
    {
        internal readonly SqliteConnection Inner = new SqliteConnection();

        public string ConnectionString
        {
            get { return Inner.ConnectionString; }
            set { Inner.ConnectionString = value; }
        }

        public ConnectionState State
        {
            get { return Inner.State; }
        }

        public void Open()
        {
            Inner.Open();
        }

        public void Close()
        {
            Inner.Close();
        }

        public SQLiteCommand CreateCommand()
        {
            return new SQLiteCommand(Inner.CreateCommand());
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    public class SQLiteCommand : IDisposable
    {
        internal readonly SqliteCommand Inner;

        internal SQLiteCommand(SqliteCommand inner)
        {
            Inner = inner;
            Parameters = new SQLiteParameterCollection(inner);
        }

        public string CommandText
        {
            get { return Inner.CommandText; }
            set { Inner.CommandText = value; }
        }

        public SQLiteParameterCollection Parameters { get; private set; }

        public int ExecuteNonQuery()
        {
            return Inner.ExecuteNonQuery();
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    public class SQLiteParameterCollection
    {
        private readonly SqliteCommand command;

        internal SQLiteParameterCollection(SqliteCommand command)
        {
            this.command = command;
        }

        public SQLiteParameter Add(SQLiteParameter parameter)
        {
            command.Parameters.Add(new SqliteParameter(parameter.ParameterName, parameter.Value));
            return parameter;
        }
    }

    public class SQLiteParameter
    {
        public SQLiteParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public string ParameterName { get; private set; }

        /// <summary>
        /// The library's SQLiteParameter lets ParameterName and Value be set after construction;
        /// here both are fixed by the constructor, and Add copies them into a new Mono parameter at
        /// once.
        /// </summary>
        public object Value { get; private set; }
    }

    public class SQLiteDataAdapter
    {
        private readonly SQLiteCommand command;

        public SQLiteDataAdapter(SQLiteCommand command)
        {
            this.command = command;
        }

        public int Fill(DataTable dataTable)
        {
            using (var adapter = new SqliteDataAdapter(command.Inner))
            {
                return adapter.Fill(dataTable);
            }
        }
    }
}
