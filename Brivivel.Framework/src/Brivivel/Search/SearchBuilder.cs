using System;
using System.Collections.Generic;
using System.Linq;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.TokenAttributes;
using Lucene.Net.Index;
using Lucene.Net.Search;

namespace Brivivel.Search
{
    /// <summary>
    /// Gathers the conditions of a search and turns them into a Lucene query, filter and sort.
    /// Conditions that score go into the query; those passed as filters only narrow the hits.
    /// Every condition must hold; the fields of one WithPhrases call are joined by its occur.
    /// </summary>
    public class SearchBuilder
    {
        private static readonly Analyzer queryAnalyzer = new ChineseAnalyzer(false);

        private readonly int phraseSlop;
        private readonly List<BooleanClause> queryClauses = new List<BooleanClause>();
        private readonly List<BooleanClause> filterClauses = new List<BooleanClause>();
        private readonly List<SortField> sortFields = new List<SortField>();

        /// <param name="phraseSlop">How far apart the words of a phrase may stand in the text
        /// (0: side by side, in order).</param>
        public SearchBuilder(int phraseSlop = 0)
        {
            this.phraseSlop = phraseSlop;
        }

        /// <summary>
        /// The field must hold the value: as one whole term when exactMatch, else as a phrase of
        /// the value's analyzed words.
        /// </summary>
        public void WithField(string fieldName, string value, bool exactMatch = true, BoostLevel? boostLevel = null, bool asFilter = false)
        {
            Add(FieldQuery(fieldName, value, exactMatch), Occur.MUST, boostLevel, asFilter);
        }

        /// <summary>
        /// The field must hold at least one of the values.
        /// </summary>
        public void WithFields(string fieldName, IEnumerable<string> values, bool exactMatch = true, BoostLevel? boostLevel = null, bool asFilter = false)
        {
            var anyValue = new BooleanQuery();
            foreach (var value in values)
            {
                anyValue.Add(FieldQuery(fieldName, value, exactMatch), Occur.SHOULD);
            }
            Add(anyValue, Occur.MUST, boostLevel, asFilter);
        }

        /// <summary>
        /// Looks for the phrase in each of the fields, each with its boost. A field matches when
        /// it holds the phrase's words in order, or (for fields stored unanalyzed) the whole
        /// lower-cased phrase as one term. With Occur.SHOULD one matching field is enough. An
        /// empty phrase adds nothing.
        /// </summary>
        public void WithPhrases(Dictionary<string, BoostLevel> fieldBoosts, string phrase, Occur occur = Occur.SHOULD, bool asFilter = false)
        {
            if (string.IsNullOrWhiteSpace(phrase) || fieldBoosts.Count == 0)
            {
                return;
            }

            var fields = new BooleanQuery();
            foreach (var fieldBoost in fieldBoosts)
            {
                var inField = new BooleanQuery();
                var phraseQuery = AnalyzedQuery(fieldBoost.Key, phrase);
                if (phraseQuery != null)
                {
                    inField.Add(phraseQuery, Occur.SHOULD);
                }
                inField.Add(new TermQuery(new Term(fieldBoost.Key, phrase.Trim().ToLowerInvariant())), Occur.SHOULD);
                inField.Boost = ToBoost(fieldBoost.Value);
                fields.Add(inField, occur);
            }
            Add(fields, Occur.MUST, null, asFilter);
        }

        /// <summary>
        /// Leaves out the documents whose field holds the value as a whole term.
        /// </summary>
        public void NotWithField(string fieldName, string value)
        {
            queryClauses.Add(new BooleanClause(new TermQuery(new Term(fieldName, value)), Occur.MUST_NOT));
        }

        /// <summary>
        /// Sorts the hits by the text of an unanalyzed field; later sorts break the ties of
        /// earlier ones. Without a sort, hits come by relevance.
        /// </summary>
        public void SortByString(string fieldName, bool descending)
        {
            sortFields.Add(new SortField(fieldName, SortFieldType.STRING, descending));
        }

        /// <summary>
        /// The query (all documents when no condition asks for a match), the filter (null
        /// without filter conditions) and the sort (null for relevance).
        /// </summary>
        public void BuildQuery(ref Query query, ref Filter filter, ref Sort sort)
        {
            var booleanQuery = new BooleanQuery();
            foreach (var clause in queryClauses)
            {
                booleanQuery.Add(clause);
            }
            if (!queryClauses.Any(n => n.Occur != Occur.MUST_NOT))
            {
                booleanQuery.Add(new MatchAllDocsQuery(), Occur.MUST);
            }
            query = booleanQuery;

            if (filterClauses.Count > 0)
            {
                var filterQuery = new BooleanQuery();
                foreach (var clause in filterClauses)
                {
                    filterQuery.Add(clause);
                }
                filter = new QueryWrapperFilter(filterQuery);
            }
            else
            {
                filter = null;
            }

            sort = sortFields.Count > 0 ? new Sort(sortFields.ToArray()) : null;
        }

        private void Add(Query clauseQuery, Occur occur, BoostLevel? boostLevel, bool asFilter)
        {
            if (asFilter)
            {
                filterClauses.Add(new BooleanClause(clauseQuery, occur));
                return;
            }
            if (boostLevel.HasValue)
            {
                clauseQuery.Boost = ToBoost(boostLevel.Value);
            }
            queryClauses.Add(new BooleanClause(clauseQuery, occur));
        }

        private Query FieldQuery(string fieldName, string value, bool exactMatch)
        {
            if (exactMatch)
            {
                return new TermQuery(new Term(fieldName, value));
            }
            // A value without any word to search for matches nothing.
            return AnalyzedQuery(fieldName, value) ?? new BooleanQuery();
        }

        /// <summary>
        /// The words of the text as the index analyzer cuts them, as a phrase; null when the text
        /// has no words.
        /// </summary>
        private Query AnalyzedQuery(string fieldName, string text)
        {
            var phraseQuery = new PhraseQuery { Slop = phraseSlop };
            int count = 0;
            using (var stream = queryAnalyzer.GetTokenStream(fieldName, text))
            {
                var termAttribute = stream.AddAttribute<ICharTermAttribute>();
                var positionAttribute = stream.AddAttribute<IPositionIncrementAttribute>();
                stream.Reset();
                int position = -1;
                while (stream.IncrementToken())
                {
                    position += positionAttribute.PositionIncrement;
                    phraseQuery.Add(new Term(fieldName, termAttribute.ToString()), position);
                    count++;
                }
                stream.End();
            }
            if (count == 0)
            {
                return null;
            }
            return phraseQuery;
        }

        private static float ToBoost(BoostLevel level)
        {
            return (float)Math.Pow(2, (int)level);
        }
    }
}
