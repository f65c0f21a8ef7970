using System.Collections.Generic;
using Brivivel.Database.Paging;
using Lucene.Net.Search;

namespace Brivivel.Search
{
    // Inside the namespace, so that a Brivivel.Document namespace compiled beside it cannot hide it.
    using Document = Lucene.Net.Documents.Document;

    /// <summary>
    /// Writes Lucene documents to one index and searches it.
    /// </summary>
    public interface ISearchEngine
    {
        /// <summary>
        /// Adds documents; with commit set the change is also written to disk at once.
        /// </summary>
        void Insert(IEnumerable<Document> documents, bool commit);

        /// <summary>
        /// Replaces the document whose keyField term equals the new document's keyField value.
        /// </summary>
        void Update(Document document, string keyField, bool commit);

        /// <summary>
        /// Replaces each document by its keyField value.
        /// </summary>
        void Update(IEnumerable<Document> documents, string keyField, bool commit);

        /// <summary>
        /// Removes the documents whose fieldName term equals value.
        /// </summary>
        void Delete(string value, string fieldName, bool commit);

        /// <summary>
        /// Rebuilds the index batch by batch: the first batch clears the index, the last one
        /// commits it.
        /// </summary>
        void RebuildIndex(IEnumerable<Document> documents, bool isBeginning, bool isEnding);

        /// <summary>
        /// One page of hits (pageIndex from 1) with the total hit count.
        /// </summary>
        PagingDataSet<Document> Search(Query query, Filter filter, Sort sort, int pageIndex, int pageSize);

        /// <summary>
        /// The first topNumber hits.
        /// </summary>
        IEnumerable<Document> Search(Query query, Filter filter, Sort sort, int topNumber);
    }
}
