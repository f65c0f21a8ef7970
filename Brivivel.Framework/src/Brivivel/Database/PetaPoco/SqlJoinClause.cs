namespace Brivivel.Database.PetaPoco
{
    /// <summary>
    /// A JOIN just added to a Sql, waiting for its ON condition.
    /// </summary>
    public class SqlJoinClause
    {
        private readonly Sql sql;

        public SqlJoinClause(Sql sql)
        {
            this.sql = sql;
        }

        public Sql On(string onClause, params object[] args)
        {
            return sql.Append("ON " + onClause, args);
        }
    }
}
