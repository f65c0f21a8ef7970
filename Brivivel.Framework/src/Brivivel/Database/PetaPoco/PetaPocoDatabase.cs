/*
 * Builds MySQL statement text, binds its arguments as @p0, @p1, … and maps results in three ways:
 * simple types from the first column, object as ExpandoObject rows, and any other type as an
 * entity filled column by column through PocoData. Every command runs on sharedConnection. Each
 * execute or query wraps itself in OpenSharedConnection and CloseSharedConnection, so a caller
 * that opens one first keeps the same connection, and any transaction on it, across many calls.
 * Insert, Update and Delete generate their SQL from the entity's PocoData columns and primary key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Text;
using MySqlConnector;

namespace Brivivel.Database.PetaPoco
{
    /// <summary>
    /// The data access object of the repositories: runs Sql statements against MariaDB through
    /// MySqlConnector and maps rows to entities (PocoData), scalars or dynamic rows. Paging uses
    /// LIMIT/OFFSET. Each call opens and closes its connection unless a shared connection is open
    /// (OpenSharedConnection ... CloseSharedConnection).
    /// </summary>
    public class Database : IDisposable
    {
        private readonly string connectionString;
        /// <summary>
        /// Exists only while sharedConnectionDepth is above zero.
        /// </summary>
        private MySqlConnection sharedConnection;
        /// <summary>
        /// Counts nested opens. For example, two opens need two closes before the connection is
        /// disposed.
        /// </summary>
        private int sharedConnectionDepth;
        /// <summary>
        /// Set only while Execute(IEnumerable&lt;Sql&gt;) runs a transaction of its own. Every
        /// command created meanwhile is enlisted in it.
        /// </summary>
        private MySqlTransaction transaction;

        public Database(string connectionString)
        {
            this.connectionString = connectionString;
        }

        #region Connection

        /// <summary>Opens a connection that the following calls share, until CloseSharedConnection.</summary>
        public void OpenSharedConnection()
        {
            // Only the outermost open creates and opens the connection; inner opens only raise the
            // count.
            if (sharedConnectionDepth == 0)
            {
                sharedConnection = new MySqlConnection(connectionString);
                sharedConnection.Open();
            }
            sharedConnectionDepth++;
        }

        /// <summary>Closes the shared connection once every OpenSharedConnection has its close.</summary>
        public void CloseSharedConnection()
        {
            // Extra closes are ignored, so the depth never goes below zero and no connection is
            // disposed twice.
            if (sharedConnectionDepth == 0)
            {
                return;
            }
            sharedConnectionDepth--;
            if (sharedConnectionDepth == 0)
            {
                sharedConnection.Dispose();
                sharedConnection = null;
            }
        }

        public void Dispose()
        {
            // Closes however many levels are still open, so the connection is released even if
            // callers left opens unbalanced.
            while (sharedConnectionDepth > 0)
            {
                CloseSharedConnection();
            }
        }

        private MySqlCommand CreateCommand(string sql, object[] args)
        {
            // Needs an open shared connection, and every caller opens one just before.
            var command = sharedConnection.CreateCommand();
            command.CommandText = SqlDialect.ToMariaDb(sql);
            command.Transaction = transaction;
            for (int i = 0; i < args.Length; i++)
            {
                // Arguments are bound by position as @p0, @p1, …, so the command text must use
                // those names.
                command.Parameters.AddWithValue("@p" + i, ToDbValue(args[i]));
            }
            return command;
        }

        private static object ToDbValue(object value)
        {
            if (value == null)
            {
                return DBNull.Value;
            }
            // An enum goes to the database as its underlying number; for example, value 2 of an
            // int-based enum is sent as the int 2.
            if (value.GetType().IsEnum)
            {
                return Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), CultureInfo.InvariantCulture);
            }
            return value;
        }

        #endregion

        #region Execute

        public int Execute(Sql sql)
        {
            // Returns the affected-row count that ExecuteNonQuery reports.
            return ExecuteProcessed(sql.SQL, sql.Arguments);
        }

        public int Execute(string sql, params object[] args)
        {
            return Execute(new Sql(sql, args));
        }

        /// <summary>Runs the statements in one transaction; returns the rows they affected.</summary>
        public int Execute(IEnumerable<Sql> sqls)
        {
            List<Sql> statements = sqls.ToList();
            if (statements.Count == 0)
            {
                // An empty batch returns 0 without opening a connection or a transaction.
                return 0;
            }
            OpenSharedConnection();
            try
            {
                // A transaction already open on this instance is reused, so only the outermost
                // call commits or rolls back.
                bool own = transaction == null;
                if (own)
                {
                    transaction = sharedConnection.BeginTransaction();
                }
                try
                {
                    int result = 0;
                    foreach (Sql statement in statements)
                    {
                        // Each statement opens the shared connection again. That only raises the
                        // depth, so all statements run on the connection that holds the
                        // transaction.
                        result += ExecuteProcessed(statement.SQL, statement.Arguments);
                    }
                    if (own)
                    {
                        transaction.Commit();
                    }
                    return result;
                }
                catch
                {
                    if (own)
                    {
                        // Any failure rolls back every statement of the batch, and then the
                        // exception is rethrown.
                        transaction.Rollback();
                    }
                    throw;
                }
                finally
                {
                    if (own)
                    {
                        transaction.Dispose();
                        // Cleared so that later commands do not enlist in a finished transaction.
                        transaction = null;
                    }
                }
            }
            finally
            {
                CloseSharedConnection();
            }
        }

        private int ExecuteProcessed(string sql, object[] args)
        {
            OpenSharedConnection();
            try
            {
                using (var command = CreateCommand(sql, args))
                {
                    return command.ExecuteNonQuery();
                }
            }
            finally
            {
                // Closing lowers the depth, so the connection is disposed here only when no outer
                // caller holds it.
                CloseSharedConnection();
            }
        }

        public T ExecuteScalar<T>(Sql sql)
        {
            // A NULL or missing result becomes default(T) for a non-nullable value type, for
            // example 0 for int.
            return (T)ConvertValue(ExecuteScalarProcessed(sql.SQL, sql.Arguments), typeof(T));
        }

        public T ExecuteScalar<T>(string sql, params object[] args)
        {
            return ExecuteScalar<T>(new Sql(sql, args));
        }

        private object ExecuteScalarProcessed(string sql, object[] args)
        {
            OpenSharedConnection();
            try
            {
                using (var command = CreateCommand(sql, args))
                {
                    return command.ExecuteScalar();
                }
            }
            finally
            {
                CloseSharedConnection();
            }
        }

        #endregion

        #region Query

        /// <summary>
        /// All rows as T: an entity (a statement without SELECT gets "SELECT table.* FROM table"
        /// put before it), a single value (first column), or a dynamic row.
        /// </summary>
        public List<T> Fetch<T>(Sql sql)
        {
            // Entity types get a SELECT prefix when the text lacks one; the rows are then mapped
            // by Query.
            return Query<T>(AutoSelect(typeof(T), sql.SQL), sql.Arguments);
        }

        public List<T> Fetch<T>(string sql, params object[] args)
        {
            return Fetch<T>(new Sql(sql, args));
        }

        /// <summary>One page of rows (page counts from 1).</summary>
        public List<T> Fetch<T>(long page, long itemsPerPage, Sql sql)
        {
            if (page < 1)
            {
                page = 1;
            }
            var args = sql.Arguments.ToList();
            // For example, page 3 with 10 per page and two existing arguments appends LIMIT @p2
            // OFFSET @p3 with the values 10 and 20.
            string text = AutoSelect(typeof(T), sql.SQL) + "\nLIMIT @p" + args.Count + " OFFSET @p" + (args.Count + 1);
            args.Add(itemsPerPage);
            args.Add((page - 1) * itemsPerPage);
            return Query<T>(text, args.ToArray());
        }

        public T FirstOrDefault<T>(Sql sql)
        {
            var args = sql.Arguments.ToList();
            // Only the first row is read from the database; no match gives default(T).
            string text = AutoSelect(typeof(T), sql.SQL) + "\nLIMIT 1";
            return Query<T>(text, args.ToArray()).FirstOrDefault();
        }

        /// <summary>The values of the first column.</summary>
        public List<object> FetchFirstColumn(Sql sql)
        {
            // Values come back raw, with NULL as null and no type conversion.
            return Query<object>(sql.SQL, sql.Arguments, firstColumnOnly: true);
        }

        /// <summary>
        /// The first column of the first top rows; a statement without SELECT gets
        /// "SELECT primaryKey" put before it.
        /// </summary>
        public IEnumerable<object> FetchTopPrimaryKeys(int top, string primaryKey, Sql sql)
        {
            string text = sql.SQL;
            // Lets a caller pass text that starts with FROM, or that starts directly with the
            // table name, which then gets FROM put before it.
            if (!StartsWithKeyword(text, "SELECT"))
            {
                text = "SELECT " + primaryKey + (StartsWithKeyword(text, "FROM") ? " " : " FROM ") + text;
            }
            var args = sql.Arguments.ToList();
            text += "\nLIMIT @p" + args.Count;
            args.Add(top);
            return Query<object>(text, args.ToArray(), firstColumnOnly: true);
        }

        /// <summary>Number of rows the statement gives (without its ORDER BY).</summary>
        public long Count<T>(Sql sql)
        {
            string text = AutoSelect(typeof(T), sql.SQL);
            // The result is converted to long whatever integer type the server returns for the
            // count.
            return Convert.ToInt64(ExecuteScalarProcessed(SqlText.BuildCountSql(text), sql.Arguments), CultureInfo.InvariantCulture);
        }

        private List<T> Query<T>(string sql, object[] args, bool firstColumnOnly = false)
        {
            var result = new List<T>();
            OpenSharedConnection();
            try
            {
                using (var command = CreateCommand(sql, args))
                using (var reader = command.ExecuteReader())
                {
                    Type type = typeof(T);
                    // Simple types convert the first column to T. With firstColumnOnly the raw
                    // values are kept, whatever T is.
                    if (firstColumnOnly || (type != typeof(object) && PocoData.IsSimpleType(type)))
                    {
                        while (reader.Read())
                        {
                            object value = reader.IsDBNull(0) ? null : reader.GetValue(0);
                            result.Add((T)(firstColumnOnly ? value : ConvertValue(value, type)));
                        }
                    }
                    else if (type == typeof(object))
                    {
                        // Computed columns are found once per result, not for each row.
                        bool[] computed = ComputedColumns(reader);
                        while (reader.Read())
                        {
                            IDictionary<string, object> row = new ExpandoObject();
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                object value = reader.IsDBNull(i) ? null : reader.GetValue(i);
                                // Row keys are the column names as the reader gives them. A
                                // repeated name overwrites the earlier value.
                                row[reader.GetName(i)] = computed[i] ? NarrowComputedValue(value) : value;
                            }
                            result.Add((T)row);
                        }
                    }
                    else
                    {
                        PocoData pocoData = PocoData.ForType(type);
                        // Reader columns are matched to PocoColumns by name once. Columns with no
                        // matching property stay null and are skipped for every row.
                        var columns = new PocoColumn[reader.FieldCount];
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            PocoColumn column;
                            if (pocoData.Columns.TryGetValue(reader.GetName(i), out column))
                            {
                                columns[i] = column;
                            }
                        }
                        while (reader.Read())
                        {
                            // Passing true allows a non-public parameterless constructor.
                            object poco = Activator.CreateInstance(type, true);
                            for (int i = 0; i < columns.Length; i++)
                            {
                                if (columns[i] != null)
                                {
                                    columns[i].SetValue(poco, reader.IsDBNull(i) ? null : reader.GetValue(i));
                                }
                            }
                            result.Add((T)poco);
                        }
                    }
                }
            }
            finally
            {
                CloseSharedConnection();
            }
            return result;
        }

        /// <summary>Columns that come from an expression (COUNT, SUM, ...) rather than a table.</summary>
        private static bool[] ComputedColumns(IDataReader reader)
        {
            var computed = new bool[reader.FieldCount];
            DataTable schema = reader.GetSchemaTable();
            // Without a BaseTableName column in the schema, no column counts as computed and no
            // value is narrowed.
            if (schema == null || !schema.Columns.Contains("BaseTableName"))
            {
                return computed;
            }
            for (int i = 0; i < computed.Length && i < schema.Rows.Count; i++)
            {
                // An empty base table name marks a column that comes from an expression.
                computed[i] = string.IsNullOrEmpty(schema.Rows[i]["BaseTableName"] as string);
            }
            return computed;
        }

        /// <summary>
        /// A whole-number expression value as the smallest of int and long that holds it, as the
        /// code that reads COUNT(*) and SUM(...) from dynamic rows expects.
        /// </summary>
        private static object NarrowComputedValue(object value)
        {
            if (value is long || value is ulong || value is decimal)
            {
                decimal number = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                // For example, COUNT(*) read as long 7 becomes int 7, a decimal SUM of 3000000000
                // becomes long, and decimal 2.5 is returned as it is.
                if (number == decimal.Truncate(number))
                {
                    if (number >= int.MinValue && number <= int.MaxValue)
                    {
                        return (int)number;
                    }
                    if (number >= long.MinValue && number <= long.MaxValue)
                    {
                        return (long)number;
                    }
                }
            }
            return value;
        }

        private static string AutoSelect(Type type, string sql)
        {
            // Only entity types get a prefix. object, simple types and statements starting with
            // SELECT or WITH pass through unchanged.
            if (type == typeof(object) || PocoData.IsSimpleType(type) || StartsWithKeyword(sql, "SELECT") || StartsWithKeyword(sql, "WITH"))
            {
                return sql;
            }
            PocoData pocoData = PocoData.ForType(type);
            string columns = "`" + pocoData.TableName + "`.*";
            if (StartsWithKeyword(sql, "FROM"))
            {
                return "SELECT " + columns + " " + sql;
            }
            // For example, "WHERE x = @0" for an entity on table T becomes "SELECT `T`.* FROM `T`
            // WHERE x = @0".
            return "SELECT " + columns + " FROM `" + pocoData.TableName + "` " + sql;
        }

        private static bool StartsWithKeyword(string sql, string keyword)
        {
            string text = (sql ?? string.Empty).TrimStart();
            // Matching ignores case and leading whitespace, and the keyword must end at a
            // non-alphanumeric character. So "SELECTED" does not count as SELECT, while "SELECT*"
            // does.
            return text.StartsWith(keyword, StringComparison.OrdinalIgnoreCase)
                && (text.Length == keyword.Length || !char.IsLetterOrDigit(text[keyword.Length]));
        }

        #endregion

        #region Entities

        /// <summary>The entity with the primary key, or null.</summary>
        public T SingleOrDefault<T>(object primaryKey)
        {
            PocoData pocoData = PocoData.ForType(typeof(T));
            return Fetch<T>(new Sql("WHERE `" + pocoData.PrimaryKey + "` = @0", primaryKey)).FirstOrDefault();
        }

        /// <summary>The entities whose primary key is among the given ones, in no set order.</summary>
        public List<T> FetchByPrimaryKeys<T>(IEnumerable primaryKeys)
        {
            PocoData pocoData = PocoData.ForType(typeof(T));
            List<object> keys = primaryKeys.Cast<object>().ToList();
            // An empty key list returns an empty result at once, without building an empty IN
            // list.
            if (keys.Count == 0)
            {
                return new List<T>();
            }
            return Fetch<T>(new Sql("WHERE `" + pocoData.PrimaryKey + "` IN (@0)", keys));
        }

        public bool Exists<T>(object primaryKey)
        {
            PocoData pocoData = PocoData.ForType(typeof(T));
            var sql = new Sql("SELECT COUNT(*) FROM `" + pocoData.TableName + "` WHERE `" + pocoData.PrimaryKey + "` = @0", primaryKey);
            // COUNT(*) is read as long, and ConvertValue returns a long unchanged.
            return ExecuteScalar<long>(sql) > 0;
        }

        /// <summary>
        /// Inserts the entity; a generated key is set on it. Returns the primary key.
        /// </summary>
        public object Insert(object poco)
        {
            PocoData pocoData = PocoData.ForType(poco.GetType());
            var names = new List<string>();
            var values = new List<string>();
            var args = new List<object>();
            foreach (PocoColumn column in pocoData.Columns.Values)
            {
                // Skips columns without the Insert behavior and the auto-increment key, which the
                // database generates.
                if ((column.Behavior & SqlBehaviorFlags.Insert) == 0
                    || (pocoData.AutoIncrement && string.Equals(column.Name, pocoData.PrimaryKey, StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }
                names.Add("`" + column.Name + "`");
                values.Add("@p" + args.Count);
                args.Add(column.GetValue(poco));
            }
            string sql = string.Format("INSERT INTO `{0}` ({1}) VALUES ({2})", pocoData.TableName, string.Join(", ", names), string.Join(", ", values));
            PocoColumn primaryKey = pocoData.PrimaryKeyColumn;
            if (!pocoData.AutoIncrement)
            {
                ExecuteProcessed(sql, args.ToArray());
                // Without auto-increment, the key is the value the caller already put on the
                // entity.
                return primaryKey != null ? primaryKey.GetValue(poco) : null;
            }
            // The insert and LAST_INSERT_ID run in one command on one connection, so the id
            // belongs to this insert.
            object id = ExecuteScalarProcessed(sql + ";\nSELECT LAST_INSERT_ID()", args.ToArray());
            if (primaryKey != null)
            {
                primaryKey.SetValue(poco, id);
                // The generated id is written to the entity, and the key is then read back from
                // it, so the result has the property's type.
                return primaryKey.GetValue(poco);
            }
            return id;
        }

        /// <summary>Writes the entity's columns to its row; returns the rows matched.</summary>
        public int Update(object poco)
        {
            PocoData pocoData = PocoData.ForType(poco.GetType());
            PocoColumn primaryKey = RequirePrimaryKey(pocoData);
            var sets = new List<string>();
            var args = new List<object>();
            foreach (PocoColumn column in pocoData.Columns.Values)
            {
                // The key column is never written; it is used only in the WHERE clause.
                if ((column.Behavior & SqlBehaviorFlags.Update) == 0 || column == primaryKey)
                {
                    continue;
                }
                sets.Add("`" + column.Name + "` = @p" + args.Count);
                args.Add(column.GetValue(poco));
            }
            if (sets.Count == 0)
            {
                // When there is no updatable column, no statement runs and the result is 0.
                return 0;
            }
            // The key takes the last parameter number. For example, two set columns use @p0 and
            // @p1, and the WHERE clause uses @p2.
            string sql = string.Format("UPDATE `{0}` SET {1} WHERE `{2}` = @p{3}", pocoData.TableName, string.Join(", ", sets), pocoData.PrimaryKey, args.Count);
            args.Add(primaryKey.GetValue(poco));
            return ExecuteProcessed(sql, args.ToArray());
        }

        /// <summary>Deletes the entity's row; returns the rows deleted.</summary>
        public int Delete(object poco)
        {
            PocoData pocoData = PocoData.ForType(poco.GetType());
            return Delete(pocoData, RequirePrimaryKey(pocoData).GetValue(poco));
        }

        /// <summary>Deletes the row with the primary key; returns the rows deleted.</summary>
        public int Delete<T>(object primaryKey)
        {
            return Delete(PocoData.ForType(typeof(T)), primaryKey);
        }

        private int Delete(PocoData pocoData, object primaryKey)
        {
            string sql = string.Format("DELETE FROM `{0}` WHERE `{1}` = @p0", pocoData.TableName, pocoData.PrimaryKey);
            return ExecuteProcessed(sql, new[] { primaryKey });
        }

        private static PocoColumn RequirePrimaryKey(PocoData pocoData)
        {
            PocoColumn primaryKey = pocoData.PrimaryKeyColumn;
            if (primaryKey == null)
            {
                // Fails before any SQL runs when no property maps to the primary key.
                throw new InvalidOperationException(pocoData.Type.FullName + " has no property for its primary key " + pocoData.PrimaryKey);
            }
            return primaryKey;
        }

        #endregion

        /// <summary>
        /// A value read from the database as the given type: null and DBNull give null or the
        /// type's default; enums from numbers or names; otherwise Convert.ChangeType.
        /// </summary>
        public static object ConvertValue(object value, Type type)
        {
            Type underlying = Nullable.GetUnderlyingType(type);
            if (value == null || value is DBNull)
            {
                // For example, NULL to int gives 0, NULL to int? gives null, and NULL to string
                // gives null.
                return type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
            }
            Type target = underlying ?? type;
            if (target.IsInstanceOfType(value))
            {
                // A value that already has the target type is returned as it is, for example a
                // long read for a long? property.
                return value;
            }
            if (target.IsEnum)
            {
                if (value is string)
                {
                    return Enum.Parse(target, (string)value, true);
                }
                // Strings are parsed as enum names, ignoring case. Numbers go through the enum's
                // underlying type first.
                return Enum.ToObject(target, Convert.ChangeType(value, Enum.GetUnderlyingType(target), CultureInfo.InvariantCulture));
            }
            if (target == typeof(Guid))
            {
                // A Guid is built from its 16-byte binary form or from its text form.
                return value is byte[]? new Guid((byte[])value) : new Guid(value.ToString());
            }
            if (target == typeof(bool) && value is string)
            {
                string text = (string)value;
                // Only "1" and "true" in any case give true; every other string gives false.
                return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
            }
            if (target == typeof(TimeSpan) || target == typeof(DateTimeOffset))
            {
                // TimeSpan and DateTimeOffset go through their TypeConverter, because
                // Convert.ChangeType handles only IConvertible types.
                return TypeDescriptor.GetConverter(target).ConvertFrom(null, CultureInfo.InvariantCulture, value);
            }
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The DAO that repositories create (CreateDAO): the Database on the configured connection
    /// string (DatabaseSettings).
    /// </summary>
    public class PetaPocoDatabase : Database
    {
        public PetaPocoDatabase(string connectionString)
            : base(connectionString)
        {
        }

        public static PetaPocoDatabase CreateInstance()
        {
            // Reads DatabaseSettings.ConnectionString on every call. That throws when no
            // connection string was set from code or configured.
            return new PetaPocoDatabase(DatabaseSettings.ConnectionString);
        }
    }
}
