using System.IO;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Cjk;
using Lucene.Net.Analysis.Core;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Util;

namespace Brivivel.Search
{
    /// <summary>
    /// The analyzer of the indexes: words of Latin text, and Chinese (Japanese, Korean) text cut
    /// into overlapping two-character pieces, all lower-cased. The index side also keeps every
    /// single character, so that one character finds a name and a longer run of characters is
    /// found as a phrase of pieces wherever it stands in the text.
    /// </summary>
    public sealed class ChineseAnalyzer : Analyzer
    {
        internal static readonly LuceneVersion Version = LuceneVersion.LUCENE_48;

        private readonly bool outputUnigrams;

        /// <param name="outputUnigrams">true for indexing (single characters as well as pairs),
        /// false for queries (pairs, or the character itself when it stands alone).</param>
        public ChineseAnalyzer(bool outputUnigrams)
        {
            this.outputUnigrams = outputUnigrams;
        }

        protected override TokenStreamComponents CreateComponents(string fieldName, TextReader reader)
        {
            var source = new StandardTokenizer(Version, reader);
            TokenStream result = new CJKWidthFilter(source);
            result = new LowerCaseFilter(Version, result);
            result = new CJKBigramFilter(result, CJKScript.HAN | CJKScript.HIRAGANA | CJKScript.KATAKANA | CJKScript.HANGUL, outputUnigrams);
            return new TokenStreamComponents(source, result);
        }
    }
}
