/*
 * Rewrites SQL Server forms for MariaDB in three passes. DELETE lines gain FROM, and an IF NOT
 * EXISTS block with an ELSE becomes a compound statement. A scanner then replaces date functions:
 * SplitArguments finds each call's top-level arguments, each argument is rewritten first, and
 * Translate emits the MariaDB form or throws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Brivivel.Database.PetaPoco
{
    /// <summary>
    /// Turns the SQL Server forms that the repositories write into MariaDB's, just before a
    /// statement runs: "Delete Table where" without FROM, "if not exists(...) begin ... end else
    /// begin ... end", and getdate, dateadd(yy, ...) and datediff(d | yy, ...).
    /// </summary>
    public static class SqlDialect
    {
        /// <summary>
        /// Multiline lets ^ match at each line start: "Delete Users where Id = 1" gets FROM after
        /// Delete. A DELETE that is already followed by FROM, or by a non-word character, is left
        /// as it is.
        /// </summary>
        private static readonly Regex rxDeleteWithoutFrom = new Regex(@"^(\s*DELETE)\s+(?!FROM\b)(?=\w)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
        private static readonly Regex rxIfNotExists = new Regex(@"\bIF\s+NOT\s+EXISTS\s*\((?<condition>.*?)\)\s*BEGIN\b(?<then>.*?)\bEND\s+ELSE\s+BEGIN\b(?<else>.*?)\bEND\b", RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Compiled);
        private static readonly Regex rxDateFunction = new Regex(@"\b(getdate|dateadd|datediff)\s*\(", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public static string ToMariaDb(string sql)
        {
            sql = rxDeleteWithoutFrom.Replace(sql, "$1 FROM ");
            // Each branch is trimmed and closed with a semicolon for IF ... THEN ... ELSE ... END
            // IF; BEGIN NOT ATOMIC lets MariaDB run the block outside a stored routine.
            sql = rxIfNotExists.Replace(sql, m => "BEGIN NOT ATOMIC IF NOT EXISTS(" + m.Groups["condition"].Value + ") THEN " + m.Groups["then"].Value.Trim() + "; ELSE " + m.Groups["else"].Value.Trim() + "; END IF; END");
            return rxDateFunction.IsMatch(sql) ? ReplaceDateFunctions(sql) : sql;
        }

        /// <summary>Rewrites the date functions, inner calls first, keeping SQL Server's meaning.</summary>
        private static string ReplaceDateFunctions(string sql)
        {
            var result = new StringBuilder();
            int position = 0;
            Match match;
            while ((match = rxDateFunction.Match(sql, position)).Success)
            {
                result.Append(sql, position, match.Index - position);
                int end;
                // end is the index of the call's closing bracket, so scanning resumes just after
                // it.
                List<string> args = SplitArguments(sql, match.Index + match.Length, out end);
                for (int i = 0; i < args.Count; i++)
                {
                    // Inner calls go first: datediff(d, Created, getdate()) becomes
                    // DATEDIFF(NOW(), Created).
                    args[i] = ReplaceDateFunctions(args[i]).Trim();
                }
                result.Append(Translate(match.Groups[1].Value.ToLowerInvariant(), args));
                position = end + 1;
            }
            result.Append(sql, position, sql.Length - position);
            return result.ToString();
        }

        private static string Translate(string function, List<string> args)
        {
            // The unit is the first argument, compared in lower case; getdate() has none.
            string unit = args.Count > 0 ? args[0].ToLowerInvariant() : string.Empty;
            switch (function)
            {
                case "getdate":
                    return "NOW()";
                case "dateadd":
                    if (unit == "yy" || unit == "year")
                        return "TIMESTAMPADD(YEAR, " + args[1] + ", " + args[2] + ")";
                    break;
                // MariaDB's DATEDIFF(a, b) is a minus b in days, hence the swapped order.
                case "datediff":
                    // SQL Server counts the day or year boundaries from the second argument to the third.
                    if (unit == "d" || unit == "day")
                        return "DATEDIFF(" + args[2] + ", " + args[1] + ")";
                    if (unit == "yy" || unit == "year")
                        return "(YEAR(" + args[2] + ") - YEAR(" + args[1] + "))";
                    break;
            }
            // Any other unit, e.g. dateadd(mm, ...), ends here instead of passing through
            // untranslated.
            throw new NotSupportedException(function + "(" + string.Join(",", args) + ")");
        }

        /// <summary>The top-level, comma-separated arguments from start up to the closing bracket (end).</summary>
        private static List<string> SplitArguments(string sql, int start, out int end)
        {
            var args = new List<string>();
            int depth = 0;
            int from = start;
            // A ')' at depth 0 closes the call and ends the loop; a deeper one is stepped out of
            // by the post-decrement in its test. Commas split only at depth 0, so dateadd(yy, 1,
            // isnull(a, b)) has three arguments.
            for (end = start; end < sql.Length; end++)
            {
                char c = sql[end];
                if (c == '(')
                {
                    depth++;
                }
                else if (c == ')' && depth-- == 0)
                {
                    break;
                }
                else if (c == ',' && depth == 0)
                {
                    args.Add(sql.Substring(from, end - from));
                    from = end + 1;
                }
            }
            string last = sql.Substring(from, end - from);
            // An empty pair such as getdate() yields no arguments; after a comma the last piece is
            // kept even when it is blank.
            if (args.Count > 0 || last.Trim().Length > 0)
            {
                args.Add(last);
            }
            return args;
        }
    }
}
