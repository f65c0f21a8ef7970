using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Brivivel.Utilities
{
    /// <summary>
    /// Compares two versions of an HTML text word by word (each CJK character is a word) and marks
    /// the changes: removed words in &lt;del class="diffdel"&gt;, added words in &lt;ins class="diffins"&gt;.
    /// </summary>
    public class HtmlDiff
    {
        /// <summary>
        /// Above this many token pairs to compare the changed middle is shown as removed and added whole.
        /// </summary>
        private const long MaxComparisons = 4000000;

        private static readonly Regex tokenRegex = new Regex(@"<[^>]*>|\s+|[\u2E80-\u9FFF\uF900-\uFAFF\uFF00-\uFFEF]|[^<\s\u2E80-\u9FFF\uF900-\uFAFF\uFF00-\uFFEF]+", RegexOptions.Compiled);

        private readonly string oldText;
        private readonly string newText;

        public HtmlDiff(string oldText, string newText)
        {
            this.oldText = oldText ?? string.Empty;
            this.newText = newText ?? string.Empty;
        }

        /// <summary>
        /// 生成标记了差异的Html(the new text with the removed words put back where they were)
        /// </summary>
        public string Build()
        {
            List<string> oldTokens = Tokenize(oldText);
            List<string> newTokens = Tokenize(newText);

            int prefix = 0;
            while (prefix < oldTokens.Count && prefix < newTokens.Count && oldTokens[prefix] == newTokens[prefix])
                prefix++;

            int suffix = 0;
            while (suffix < oldTokens.Count - prefix && suffix < newTokens.Count - prefix
                && oldTokens[oldTokens.Count - 1 - suffix] == newTokens[newTokens.Count - 1 - suffix])
                suffix++;

            StringBuilder result = new StringBuilder();
            for (int i = 0; i < prefix; i++)
                result.Append(oldTokens[i]);

            List<string> oldMiddle = oldTokens.GetRange(prefix, oldTokens.Count - prefix - suffix);
            List<string> newMiddle = newTokens.GetRange(prefix, newTokens.Count - prefix - suffix);
            AppendMiddle(result, oldMiddle, newMiddle);

            for (int i = oldTokens.Count - suffix; i < oldTokens.Count; i++)
                result.Append(oldTokens[i]);

            return result.ToString();
        }

        private static void AppendMiddle(StringBuilder result, List<string> oldTokens, List<string> newTokens)
        {
            int n = oldTokens.Count;
            int m = newTokens.Count;
            if ((long)n * m > MaxComparisons)
            {
                AppendDeleted(result, oldTokens, 0, n);
                AppendInserted(result, newTokens, 0, m);
                return;
            }

            // lcs[i, j]: length of the longest common run of oldTokens[i..] and newTokens[j..].
            int[,] lcs = new int[n + 1, m + 1];
            for (int i = n - 1; i >= 0; i--)
                for (int j = m - 1; j >= 0; j--)
                    lcs[i, j] = oldTokens[i] == newTokens[j] ? lcs[i + 1, j + 1] + 1 : Math.Max(lcs[i + 1, j], lcs[i, j + 1]);

            // Walk the table: equal words are kept, each changed stretch between them is written
            // as its removed words followed by its added words.
            int oi = 0, ni = 0;
            while (oi < n || ni < m)
            {
                if (oi < n && ni < m && oldTokens[oi] == newTokens[ni])
                {
                    result.Append(oldTokens[oi]);
                    oi++;
                    ni++;
                    continue;
                }

                List<string> deleted = new List<string>();
                List<string> inserted = new List<string>();
                while ((oi < n || ni < m) && !(oi < n && ni < m && oldTokens[oi] == newTokens[ni]))
                {
                    if (ni >= m || (oi < n && lcs[oi + 1, ni] >= lcs[oi, ni + 1]))
                        deleted.Add(oldTokens[oi++]);
                    else
                        inserted.Add(newTokens[ni++]);
                }

                AppendDeleted(result, deleted, 0, deleted.Count);
                AppendInserted(result, inserted, 0, inserted.Count);
            }
        }

        private static void AppendDeleted(StringBuilder result, List<string> tokens, int start, int end)
        {
            // Removed tags are left out, so the markup stays that of the new text.
            StringBuilder words = new StringBuilder();
            for (int i = start; i < end; i++)
            {
                if (!IsTag(tokens[i]))
                    words.Append(tokens[i]);
            }

            if (words.ToString().Trim().Length > 0)
                result.Append("<del class=\"diffdel\">").Append(words).Append("</del>");
        }

        private static void AppendInserted(StringBuilder result, List<string> tokens, int start, int end)
        {
            StringBuilder words = new StringBuilder();
            for (int i = start; i < end; i++)
            {
                if (IsTag(tokens[i]))
                {
                    FlushInserted(result, words);
                    result.Append(tokens[i]);
                }
                else
                {
                    words.Append(tokens[i]);
                }
            }

            FlushInserted(result, words);
        }

        private static void FlushInserted(StringBuilder result, StringBuilder words)
        {
            if (words.Length == 0)
                return;

            if (words.ToString().Trim().Length > 0)
                result.Append("<ins class=\"diffins\">").Append(words).Append("</ins>");
            else
                result.Append(words);
            words.Clear();
        }

        private static bool IsTag(string token)
        {
            return token.Length > 0 && token[0] == '<';
        }

        private static List<string> Tokenize(string text)
        {
            List<string> tokens = new List<string>();
            foreach (Match match in tokenRegex.Matches(text))
                tokens.Add(match.Value);
            return tokens;
        }
    }
}
