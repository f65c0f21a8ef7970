using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Cn.Smart;
using Lucene.Net.Analysis.Core;
using Lucene.Net.Analysis.TokenAttributes;

namespace Brivivel.Search
{
    /// <summary>
    /// Cleans what users type before it becomes a search, and picks the keywords out of a title.
    /// </summary>
    public static class ClauseScrubber
    {
        private static readonly Analyzer wordAnalyzer = Analyzer.NewAnonymous((fieldName, reader) =>
        {
            var source = new HMMChineseTokenizer(reader);
            return new TokenStreamComponents(source, new LowerCaseFilter(ChineseAnalyzer.Version, source));
        });

        /// <summary>
        /// The keyword lower-cased, with every character that is neither letter nor digit
        /// turned into a space and runs of spaces cut to one, so that only words are searched.
        /// </summary>
        public static string SegmentForPhraseQuery(string keyword)
        {
            if (string.IsNullOrEmpty(keyword))
            {
                return string.Empty;
            }
            var builder = new StringBuilder(keyword.Length);
            foreach (char c in keyword.ToLowerInvariant())
            {
                if (char.IsLetterOrDigit(c))
                {
                    builder.Append(c);
                }
                else if (builder.Length > 0 && builder[builder.Length - 1] != ' ')
                {
                    builder.Append(' ');
                }
            }
            return builder.ToString().TrimEnd();
        }

        /// <summary>
        /// The words of a title, cut by the Chinese word segmenter, lower-cased, once each, in
        /// order; single characters and punctuation are left out.
        /// </summary>
        public static string[] TitleToKeywords(string title)
        {
            var words = new List<string>();
            if (string.IsNullOrWhiteSpace(title))
            {
                return words.ToArray();
            }
            using (var stream = wordAnalyzer.GetTokenStream(string.Empty, title))
            {
                var termAttribute = stream.AddAttribute<ICharTermAttribute>();
                stream.Reset();
                while (stream.IncrementToken())
                {
                    string word = termAttribute.ToString();
                    if (word.Length > 1 && word.Any(char.IsLetterOrDigit) && !words.Contains(word))
                    {
                        words.Add(word);
                    }
                }
                stream.End();
            }
            return words.ToArray();
        }
    }
}
