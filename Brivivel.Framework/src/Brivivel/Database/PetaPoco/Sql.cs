/*
 * Holds a statement as a chain of fragments linked through rhs; Append attaches at the tail, so
 * the Sql a caller holds stays the head. Reading SQL or Arguments runs Build, which walks the
 * chain and renumbers each fragment's own parameters into one @pN sequence and argument array.
 * Build also applies the joining rules and caches both results until the next Append. The keyword
 * helpers only put a keyword in front of a fragment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Brivivel.Database.PetaPoco
{
    /// <summary>
    /// A SQL statement built from fragments, each with its own arguments (@0, @1, ... by position,
    /// or @Name from the properties of an object argument; an enumerable argument becomes a list
    /// of parameters, for IN). Consecutive WHERE fragments are joined with AND, consecutive
    /// ORDER BY fragments with a comma, and a fragment that starts a new INSERT, UPDATE or DELETE
    /// is set off with a semicolon.
    /// </summary>
    public class Sql
    {
        private static readonly Regex rxParams = new Regex(@"(?<!@)@\w+", RegexOptions.Compiled);
        private static readonly Regex rxNewStatement = new Regex(@"\A\s*(INSERT|UPDATE|DELETE)\b", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        private readonly string sql;
        private readonly object[] args;
        /// <summary>
        /// Next fragment in the chain; null at the tail.
        /// </summary>
        private Sql rhs;
        /// <summary>
        /// Built text; null means Build must run again.
        /// </summary>
        private string finalSql;
        private object[] finalArgs;

        public Sql()
        {
        }

        public Sql(string sql, params object[] args)
        {
            this.sql = sql;
            this.args = args ?? new object[0];
        }

        /// <summary>A new, empty statement to build on.</summary>
        public static Sql Builder
        {
            get { return new Sql(); }
        }

        /// <summary>The statement text, with parameters @p0, @p1, ...</summary>
        public string SQL
        {
            get { Build(); return finalSql; }
        }

        /// <summary>The values of @p0, @p1, ...</summary>
        public object[] Arguments
        {
            get { Build(); return finalArgs; }
        }

        public Sql Append(Sql sql)
        {
            // Recurses to the tail; each link passed on the way also clears its own cache.
            if (rhs != null)
            {
                rhs.Append(sql);
            }
            else
            {
                rhs = sql;
            }
            finalSql = null;
            return this;
        }

        public Sql Append(string sql, params object[] args)
        {
            return Append(new Sql(sql, args));
        }

        public Sql Where(string sql, params object[] args)
        {
            // The brackets keep a condition's OR apart from the AND that Build puts between
            // consecutive WHERE fragments: Where("a OR b").Where("c") gives WHERE (a OR b) and
            // then AND (c).
            return Append(new Sql("WHERE (" + sql + ")", args));
        }

        public Sql OrderBy(params object[] columns)
        {
            return Append(new Sql("ORDER BY " + string.Join(", ", columns)));
        }

        public Sql Select(params object[] columns)
        {
            return Append(new Sql("SELECT " + string.Join(", ", columns)));
        }

        public Sql From(params object[] tables)
        {
            return Append(new Sql("FROM " + string.Join(", ", tables)));
        }

        public Sql GroupBy(params object[] columns)
        {
            return Append(new Sql("GROUP BY " + string.Join(", ", columns)));
        }

        public SqlJoinClause InnerJoin(string table)
        {
            return new SqlJoinClause(Append(new Sql("INNER JOIN " + table)));
        }

        public SqlJoinClause LeftJoin(string table)
        {
            return new SqlJoinClause(Append(new Sql("LEFT JOIN " + table)));
        }

        public override string ToString()
        {
            return SQL;
        }

        private void Build()
        {
            if (finalSql != null)
            {
                return;
            }
            var sb = new StringBuilder();
            var argList = new List<object>();
            Sql lhs = null;
            for (Sql part = this; part != null; part = part.rhs)
            {
                // The empty head from Builder or new Sql() is skipped without moving lhs, so WHERE
                // fragments on both sides of an empty one are still joined.
                if (string.IsNullOrEmpty(part.sql))
                {
                    continue;
                }
                // argList is shared over the whole chain: Where("a=@0", 1).Where("b=@0", 2) yields
                // @p0 and @p1 with arguments [1, 2].
                string text = ProcessParams(part.sql, part.args, argList);
                if (Is(lhs, "WHERE ") && Is(part, "WHERE "))
                {
                    // 6 and 9 are the lengths of "WHERE " and "ORDER BY "; renumbering only
                    // changes @ references, so the keyword is still at the front of text.
                    text = "AND " + text.TrimStart().Substring(6);
                }
                else if (Is(lhs, "ORDER BY ") && Is(part, "ORDER BY "))
                {
                    text = ", " + text.TrimStart().Substring(9);
                }
                if (sb.Length > 0)
                {
                    // A fragment that opens an INSERT, UPDATE or DELETE gets a semicolon before it
                    // unless the text so far already ends with one, which keeps two statements
                    // apart.
                    bool separate = rxNewStatement.IsMatch(text) && !sb.ToString().TrimEnd().EndsWith(";");
                    sb.Append(separate ? ";\n" : "\n");
                }
                sb.Append(text);
                lhs = part;
            }
            finalSql = sb.ToString();
            finalArgs = argList.ToArray();
        }

        private static bool Is(Sql sql, string keyword)
        {
            // Tests the fragment's own text, not the renumbered one; a null Sql or null text never
            // matches.
            return sql != null && sql.sql != null && sql.sql.TrimStart().StartsWith(keyword, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Rewrites the fragment's @0 / @Name references to @pN, adding their values to destArgs.
        /// </summary>
        internal static string ProcessParams(string sql, object[] srcArgs, List<object> destArgs)
        {
            srcArgs = srcArgs ?? new object[0];
            return rxParams.Replace(sql, m =>
            {
                string name = m.Value.Substring(1);
                object value;
                int index;
                // A numeric name is a position in this fragment's own arguments; any other name is
                // read as a property name.
                if (int.TryParse(name, out index))
                {
                    if (index < 0 || index >= srcArgs.Length)
                    {
                        throw new ArgumentOutOfRangeException(string.Format("Parameter '@{0}' given, but only {1} argument(s) in '{2}'", index, srcArgs.Length, sql));
                    }
                    value = srcArgs[index];
                }
                else
                {
                    bool found = false;
                    value = null;
                    // The first non-null argument with a public instance property of that name, in
                    // any case, supplies the value, even when that value is null.
                    foreach (object arg in srcArgs.Where(a => a != null))
                    {
                        PropertyInfo property = arg.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                        if (property != null)
                        {
                            value = property.GetValue(arg, null);
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        throw new ArgumentException(string.Format("Parameter '@{0}' has no value among the arguments of '{1}'", name, sql));
                    }
                }

                // string and byte[] are enumerable but stand for one value, so only other
                // sequences expand: a list {3, 5} with two arguments already collected becomes
                // @p2,@p3.
                if (value is IEnumerable && !(value is string) && !(value is byte[]))
                {
                    var names = new List<string>();
                    foreach (object item in (IEnumerable)value)
                    {
                        destArgs.Add(item);
                        names.Add("@p" + (destArgs.Count - 1));
                    }
                    // An empty list matches nothing: "in (NULL)".
                    return names.Count == 0 ? "NULL" : string.Join(",", names);
                }
                destArgs.Add(value);
                return "@p" + (destArgs.Count - 1);
            });
        }
    }
}
