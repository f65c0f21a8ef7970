using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Brivivel.Database.Paging;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Store;

namespace Brivivel.Search
{
    // Inside the namespace, so that a Brivivel.Document namespace compiled beside it cannot hide it.
    using Document = Lucene.Net.Documents.Document;

    /// <summary>
    /// A Lucene index in one folder: a single writer, and searchers that see its changes at once
    /// (near real time). Changes not committed by their caller are written to disk by Commit
    /// (the index commit task) or Close (at the end of the site). The index opens again on first
    /// use after Close.
    /// </summary>
    public class SearchEngine : ISearchEngine
    {
        private readonly object syncRoot = new object();
        private readonly string indexPath;
        private FSDirectory directory;
        private IndexWriter writer;
        private SearcherManager searcherManager;

        public SearchEngine(string indexPath)
        {
            this.indexPath = indexPath;
        }

        public void Insert(IEnumerable<Document> documents, bool commit)
        {
            lock (syncRoot)
            {
                Open();
                foreach (var document in documents)
                {
                    writer.AddDocument(document);
                }
                Changed(commit);
            }
        }

        public void Update(Document document, string keyField, bool commit)
        {
            Update(new[] { document }, keyField, commit);
        }

        public void Update(IEnumerable<Document> documents, string keyField, bool commit)
        {
            lock (syncRoot)
            {
                Open();
                foreach (var document in documents)
                {
                    writer.UpdateDocument(new Term(keyField, document.Get(keyField)), document);
                }
                Changed(commit);
            }
        }

        public void Delete(string value, string fieldName, bool commit)
        {
            lock (syncRoot)
            {
                Open();
                writer.DeleteDocuments(new Term(fieldName, value));
                Changed(commit);
            }
        }

        /// <summary>
        /// Searches go on seeing the old index until the last batch is in, unless another change
        /// to the index refreshes them in between.
        /// </summary>
        public void RebuildIndex(IEnumerable<Document> documents, bool isBeginning, bool isEnding)
        {
            lock (syncRoot)
            {
                Open();
                if (isBeginning)
                {
                    writer.DeleteAll();
                }
                foreach (var document in documents)
                {
                    writer.AddDocument(document);
                }
                if (isEnding)
                {
                    Changed(true);
                }
            }
        }

        public PagingDataSet<Document> Search(Query query, Filter filter, Sort sort, int pageIndex, int pageSize)
        {
            var watch = Stopwatch.StartNew();
            SearcherManager manager;
            IndexSearcher searcher = AcquireSearcher(out manager);
            try
            {
                TopDocs topDocs = Search(searcher, query, filter, sort, (long)pageIndex * pageSize);
                var documents = topDocs.ScoreDocs
                    .Skip((pageIndex - 1) * pageSize)
                    .Select(n => searcher.Doc(n.Doc))
                    .ToList();
                watch.Stop();
                return new PagingDataSet<Document>(documents)
                {
                    PageIndex = pageIndex,
                    PageSize = pageSize,
                    TotalRecords = topDocs.TotalHits,
                    QueryDuration = watch.Elapsed.TotalSeconds
                };
            }
            finally
            {
                manager.Release(searcher);
            }
        }

        public IEnumerable<Document> Search(Query query, Filter filter, Sort sort, int topNumber)
        {
            SearcherManager manager;
            IndexSearcher searcher = AcquireSearcher(out manager);
            try
            {
                TopDocs topDocs = Search(searcher, query, filter, sort, topNumber);
                return topDocs.ScoreDocs.Select(n => searcher.Doc(n.Doc)).ToList();
            }
            finally
            {
                manager.Release(searcher);
            }
        }

        /// <summary>
        /// Writes the pending changes to disk.
        /// </summary>
        public void Commit()
        {
            lock (syncRoot)
            {
                if (writer != null && writer.HasUncommittedChanges())
                {
                    writer.Commit();
                }
            }
        }

        /// <summary>
        /// Merges the index into one segment and commits it.
        /// </summary>
        public void Optimize()
        {
            lock (syncRoot)
            {
                Open();
                writer.ForceMerge(1);
                Changed(true);
            }
        }

        /// <summary>
        /// Commits the pending changes and releases the index folder.
        /// </summary>
        public void Close()
        {
            lock (syncRoot)
            {
                if (writer == null)
                {
                    return;
                }
                searcherManager.Dispose();
                writer.Dispose();
                directory.Dispose();
                searcherManager = null;
                writer = null;
                directory = null;
            }
        }

        private void Open()
        {
            if (writer != null)
            {
                return;
            }
            System.IO.Directory.CreateDirectory(indexPath);
            directory = FSDirectory.Open(indexPath);
            var config = new IndexWriterConfig(ChineseAnalyzer.Version, new ChineseAnalyzer(true))
            {
                OpenMode = OpenMode.CREATE_OR_APPEND
            };
            writer = new IndexWriter(directory, config);
            searcherManager = new SearcherManager(writer, true, null);
        }

        private void Changed(bool commit)
        {
            if (commit)
            {
                writer.Commit();
            }
            searcherManager.MaybeRefreshBlocking();
        }

        private IndexSearcher AcquireSearcher(out SearcherManager manager)
        {
            lock (syncRoot)
            {
                Open();
                manager = searcherManager;
                return manager.Acquire();
            }
        }

        /// <summary>
        /// Asks for no more hits than the index holds, since Lucene reserves room for all it is
        /// asked for.
        /// </summary>
        private static TopDocs Search(IndexSearcher searcher, Query query, Filter filter, Sort sort, long count)
        {
            int n = (int)Math.Max(1, Math.Min(count, searcher.IndexReader.MaxDoc));
            return sort == null ? searcher.Search(query, filter, n) : searcher.Search(query, filter, n, sort);
        }
    }
}
