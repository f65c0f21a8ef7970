using System;
using System.Text.RegularExpressions;

namespace Brivivel.Database.PetaPoco
{
    /// <summary>
    /// Reads the top level of a SELECT statement (outside brackets and quotes), to turn it into the
    /// statement that counts its rows.
    /// </summary>
    public static class SqlText
    {
        private static readonly Regex rxComplex = new Regex(@"\b(DISTINCT|GROUP\s+BY|UNION|LIMIT|HAVING)\b", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// "SELECT COUNT(*) FROM ..." for a plain SELECT; for one with DISTINCT, GROUP BY, UNION or
        /// LIMIT, a count over it as a derived table. The last top-level ORDER BY is dropped.
        /// </summary>
        public static string BuildCountSql(string sql)
        {
            int orderBy = FindTopLevel(sql, "ORDER BY", true);
            string body = orderBy >= 0 ? sql.Substring(0, orderBy) : sql;
            int from = FindTopLevel(body, "FROM", false);
            if (from >= 0 && body.TrimStart().StartsWith("SELECT", StringComparison.OrdinalIgnoreCase) && !rxComplex.IsMatch(body))
            {
                return "SELECT COUNT(*) " + body.Substring(from);
            }
            return "SELECT COUNT(*) FROM (" + body + ") AS paged_rows";
        }

        /// <summary>Index of the first (or last) top-level occurrence of the keyword, or -1.</summary>
        public static int FindTopLevel(string sql, string keyword, bool last)
        {
            var rx = new Regex(@"\G" + keyword.Replace(" ", @"\s+") + @"\b", RegexOptions.IgnoreCase);
            int depth = 0;
            int found = -1;
            char quote = '\0';
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                    continue;
                }
                if (c == '\'' || c == '"' || c == '`')
                {
                    quote = c;
                }
                else if (c == '(')
                {
                    depth++;
                }
                else if (c == ')')
                {
                    depth--;
                }
                else if (depth == 0 && (i == 0 || !char.IsLetterOrDigit(sql[i - 1]) && sql[i - 1] != '_') && rx.IsMatch(sql, i))
                {
                    found = i;
                    if (!last)
                    {
                        return found;
                    }
                }
            }
            return found;
        }
    }
}
