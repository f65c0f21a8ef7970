/*
 * Indexes and searches organizations through a search engine bound to the Organization index
 * folder under App_Data. Writes convert organizations with OrganizationIndexDocument, and updates
 * and deletes are keyed on the stored OrganizationId field. RebuildIndex pages through every
 * organization from OrganizationService. Search builds a phrase query over the name fields, reads
 * the ids of the matching documents, loads those organizations from the service and keeps the
 * engine's paging figures.
 */
using Brivivel.Database.Paging;
using Brivivel.Search;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brivivel.Utilities;
using Lucene.Net.Search;

namespace Brivivel.Core.Components.Organizations.Search
{
    public class OrganizationSearcher : ISearcher
    {
        private ISearchEngine searchEngine;

        public OrganizationService organizationService { get; set; }

        public OrganizationSearcher()
        {
            Name = "组织机构搜索";
            // The engine is created from the virtual path, while IndexPath exposes the mapped
            // physical path.
            string indexFilePath = "~/App_Data/IndexFiles/Organization";
            this.IndexPath = WebUtility.GetPhysicalFilePath(indexFilePath);
            searchEngine = Brivivel.Search.SearcherFactory.GetSearchEngine(indexFilePath);
        }

        public string Name { get; private set; }

        public string IndexPath { get; private set; }

        public ISearchEngine SearchEngine
        {
            get { return searchEngine; }
        }

        public void RebuildIndex()
        {
            // Batches hold 1000 organizations. With 2500 organizations PageCount is 3, so pages 1
            // to 3 are read and only the third call gets isLastBatch true. If PageCount is 0 or 1,
            // the first pass is already the last.
            int pageSize = 1000;
            int pageIndex = 1;
            bool deleteAll = true; //第一次时，全部创建
            bool isLastBatch = false;

            while (!isLastBatch)
            {
                PagingDataSet<Organization> datas = organizationService.Gets(pageSize, pageIndex);
                // This is computed before the batch is sent, so the engine is told which page is
                // final.
                isLastBatch = pageIndex >= datas.PageCount;
                List<Lucene.Net.Documents.Document> docs = new List<Lucene.Net.Documents.Document>();
                foreach (var org in datas)
                {
                    var doc = OrganizationIndexDocument.Convert(org);
                    docs.Add(doc);
                }
                searchEngine.RebuildIndex(docs, deleteAll, isLastBatch);
                // Only the first batch asks the engine to delete everything; later batches add to
                // what it built.
                deleteAll = false;
                pageIndex++;
            }
        }

        public void Insert(Organization org)
        {
            Insert(new Organization[] { org });
        }

        public void Insert(IEnumerable<Organization> orgs)
        {
            var docs = orgs.Select(OrganizationIndexDocument.Convert);
            searchEngine.Insert(docs, true);
        }

        public void Delete(long orgId)
        {
            searchEngine.Delete(orgId.ToString(), OrganizationIndexDocument.OrganizationId, true);
        }

        public void Delete(IEnumerable<long> orgIds)
        {
            // Each id gets its own engine delete call.
            foreach (long id in orgIds)
            {
                searchEngine.Delete(id.ToString(), OrganizationIndexDocument.OrganizationId, true);
            }
        }

        public void Update(Organization org)
        {
            Lucene.Net.Documents.Document doc = OrganizationIndexDocument.Convert(org);
            searchEngine.Update(doc, OrganizationIndexDocument.OrganizationId, true);
        }

        public void Update(IEnumerable<Organization> orgs)
        {
            var docs = OrganizationIndexDocument.Convert(orgs);
            searchEngine.Update(docs, OrganizationIndexDocument.OrganizationId, true);
        }

        public PagingDataSet<Organization> Search(string keyword, int pageIndex, int pageSize)
        {
            SearchBuilder sb = new SearchBuilder(10);
            if (!string.IsNullOrEmpty(keyword))
            {
                Dictionary<string, BoostLevel> d = new Dictionary<string, BoostLevel>();
                d.Add(OrganizationIndexDocument.OrganizationName, BoostLevel.L5);
                d.Add(OrganizationIndexDocument.PinyinName, BoostLevel.L3);
                d.Add(OrganizationIndexDocument.ShortPinyinName, BoostLevel.L3);
                // SHOULD lets a phrase match in any one of the three fields qualify a document.
                // With an empty keyword no text clause is added, so the query holds only the
                // exclusion below.
                sb.WithPhrases(d, keyword, Occur.SHOULD, false);
            }

            // The organization whose id GetLeavedId returns is left out of every search, including
            // one with no keyword.
            sb.NotWithField(OrganizationIndexDocument.OrganizationId, organizationService.GetLeavedId().ToString());

            Lucene.Net.Search.Query query = null;
            Lucene.Net.Search.Filter filter = null;
            Lucene.Net.Search.Sort sort = null;
            sb.BuildQuery(out query, out filter, out sort);
            var datas = searchEngine.Search(query, filter, sort, pageIndex, pageSize);
            var docs = datas.ToList();
            List<long> orgIds = new List<long>();
            foreach (var doc in docs)
            {
                // This relies on each indexed document carrying a numeric OrganizationId, which
                // Convert writes for any non-null organization.
                long orgId = long.Parse(doc.Get(OrganizationIndexDocument.OrganizationId));
                orgIds.Add(orgId);
            }
            // The page is filled with what the service returns for these ids, with null becoming
            // an empty list. The totals below still come from the index hits.
            var orgs = organizationService.Gets(orgIds) ?? new List<Organization>();
            return new PagingDataSet<Organization>(orgs)
            {
                TotalRecords = datas.TotalRecords,
                PageSize = datas.PageSize,
                PageIndex = datas.PageIndex,
                QueryDuration = datas.QueryDuration
            };
        }
    }
}
