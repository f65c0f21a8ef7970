/*
 * Stores user device tokens in SQLite, with one lazily built helper per key, each bound to its own
 * database named from that key. On first request, DefaultHelper creates and caches a helper, sets
 * its connection string and ensures the DeviceToke table exists; later requests return the cached
 * one. Each data method runs one parameterized command between OpenShareConn and CloseShareConn.
 * These two methods reference-count the helper's single connection, so it opens for the first user
 * and closes when the last one leaves.
 */
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;

namespace Brivivel.DeviceTokeService
{
    public class SqliteHelper
    {
        /// <summary>
        /// Shared by every helper: it guards the cache and each helper's open count, and is
        /// re-entered when DefaultHelper creates a table while holding it.
        /// </summary>
        static object _lock = new object();
        static Dictionary<string, SqliteHelper> _sqliteHelperDic;
        public static SqliteHelper DefaultHelper()
        {
            return DefaultHelper("DefaultHelper");
        }

        public static SqliteHelper DefaultHelper(string key)
        {
            lock (_lock)
            {
                if (_sqliteHelperDic == null)
                {
                    _sqliteHelperDic = new Dictionary<string, SqliteHelper>();
                }

                // Example: the first DefaultHelper("IOS") call builds a helper with data source
                // Sqlite_IOS and creates the table; a second call only returns the cached
                // instance.
                if (!_sqliteHelperDic.ContainsKey(key))
                {
                    SqliteHelper sqliteHelper = new SqliteHelper();
                    sqliteHelper.key = key;
                    _sqliteHelperDic.Add(key, sqliteHelper);
                    SQLiteConnectionStringBuilder connStringBuilder = new SQLiteConnectionStringBuilder();
                    connStringBuilder.DataSource = sqliteHelper.DatasourceFile;
                    sqliteHelper.conn.ConnectionString = connStringBuilder.ToString();
                    // Runs with _lock already held; OpenShareConn takes it again, which works
                    // because a C# lock is re-entrant on the same thread.
                    sqliteHelper.CreatTable();
                }

                return _sqliteHelperDic[key];
            }
        }
        SQLiteConnection conn = new SQLiteConnection();
        /// <summary>
        /// Number of callers currently using conn; the connection stays open only while this is
        /// above zero.
        /// </summary>
        int openCount = 0;
        string key;

        SqliteHelper() { }

        public string DatasourceFile
        {
            get
            {
                // Key "IOS" gives Sqlite_IOS, and the key "DefaultHelper" gives
                // Sqlite_DefaultHelper.
                return string.Format("Sqlite_{0}", key);
            }
        }

        internal bool AddUserDeviceToken(long userId, string token)
        {
            bool result = false;
            OpenShareConn();
            try
            {
                using (SQLiteCommand cmd = conn.CreateCommand())
                {
                    // The table has no key or unique constraint, so inserting twice for one user
                    // leaves two rows.
                    cmd.CommandText = "INSERT INTO DeviceToke(UserId,Token) VALUES (@UserId,@Token)";
                    cmd.Parameters.Add(new SQLiteParameter("@UserId", userId));
                    cmd.Parameters.Add(new SQLiteParameter("@Token", token));
                    result = cmd.ExecuteNonQuery() > 0;
                }
            }
            finally
            {
                CloseShareConn();
            }
            return result;
        }

        internal string GetUserToken(long userId)
        {
            string result = null;

            OpenShareConn();
            try
            {
                using (SQLiteCommand cmd = conn.CreateCommand())
                {
                    DataTable tab = new DataTable();
                    cmd.CommandText = "SELECT * FROM DeviceToke WHERE UserId = @UserId";
                    cmd.Parameters.Add(new SQLiteParameter("@UserId", userId));
                    SQLiteDataAdapter sda = new SQLiteDataAdapter(cmd);
                    sda.Fill(tab);
                    if (tab.Rows.Count > 0)
                    {
                        // If the user has several rows, only the first returned is read; no rows
                        // leaves the result null.
                        result = tab.Rows[0]["Token"].ToString();
                    }
                }
            }
            finally
            {
                CloseShareConn();
            }
            return result;
        }

        internal bool DeleteUserDeviceToken(long userId)
        {
            bool result = false;
            OpenShareConn();
            try
            {
                using (SQLiteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "DELETE FROM DeviceToke WHERE UserId = @UserId";
                    cmd.Parameters.Add(new SQLiteParameter("@UserId", userId));
                    // True only if at least one row was removed, so deleting for a user with no
                    // token returns false.
                    result = cmd.ExecuteNonQuery() > 0;
                }
            }
            finally
            {
                CloseShareConn();
            }
            return result;
        }

        internal bool UpdateUserDeviceToken(long userId, string token)
        {
            bool result = false;
            OpenShareConn();
            try
            {
                using (SQLiteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "UPDATE DeviceToke SET Token = @Token WHERE UserId = @UserId";
                    cmd.Parameters.Add(new SQLiteParameter("@UserId", userId));
                    cmd.Parameters.Add(new SQLiteParameter("@Token", token));
                    // An update matching no row returns false and does not create the token.
                    result = cmd.ExecuteNonQuery() > 0;
                }
            }
            finally
            {
                CloseShareConn();
            }
            return result;
        }

        bool CreatTable()
        {
            bool result = false;
            OpenShareConn();
            try
            {
                using (SQLiteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "CREATE TABLE IF NOT EXISTS DeviceToke (UserId INTEGER,Token TEXT)";
                    result = cmd.ExecuteNonQuery() > 0;
                }
            }
            finally
            {
                CloseShareConn();
            }
            return result;
        }

        void OpenShareConn()
        {
            lock (_lock)
            {
                // Post-increment: only the caller that moves the count from zero to one opens the
                // connection.
                if (openCount++ == 0)
                {
                    conn.Open();
                }
            }
        }

        void CloseShareConn()
        {
            lock (_lock)
            {
                openCount--;
                // Clamping at zero stops an extra close from driving the count negative, so the
                // next open still opens the connection.
                if (openCount <= 0)
                {
                    openCount = 0;
                    conn.Close();
                }
            }
        }
    }
}
