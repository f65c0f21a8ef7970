/*
 * Maintains and queries the Lucene index of groups. RebuildIndex pages through all groups and
 * feeds them to the engine in batches, while Insert, Update and Delete change single documents
 * matched by their Id field. Search matches the keyword against name and description, then loads
 * the hit ids' groups through groupService. It keeps the hits' paging figures. groupService must
 * be set before RebuildIndex or Search is called.
 */
using System.Collections.Generic;
using System.Linq;
using Brivivel.Database.Paging;
using Brivivel.Group.Models;
using Brivivel.Group.Services;
using Brivivel.Search;
using Brivivel.Utilities;
using Lucene.Net.Search;

namespace Brivivel.Group.Search
{
    /// <summary>
    /// The groups' index (App_Data/IndexFiles/Group): kept by GroupIndexEventModule, searched by
    /// name and description.
    /// </summary>
    public class GroupSearcher : ISearcher
    {
        /// <summary>
        /// Obtained from the factory for the index's virtual path.
        /// </summary>
        private ISearchEngine searchEngine;

        public GroupService groupService { get; set; }

        public GroupSearcher()
        {
            Name = "群组搜索";
            // The factory gets the "~/" path; IndexPath exposes the same folder as a disk path.
            string indexFilePath = "~/App_Data/IndexFiles/Group";
            IndexPath = WebUtility.GetPhysicalFilePath(indexFilePath);
            searchEngine = Brivivel.Search.SearcherFactory.GetSearchEngine(indexFilePath);
        }

        public string Name { get; private set; }

        public string IndexPath { get; private set; }

        public ISearchEngine SearchEngine
        {
            get { return searchEngine; }
        }

        /// <summary>
        /// Pages of 1000, with the first batch clearing the index and the last flagged as such.
        /// E.g. 2500 groups give PageCount 3: page 1 has deleteAll true, and page 3 has isLastBatch
        /// true. When PageCount is 0 or 1, one call does both.
        /// </summary>
        public void RebuildIndex()
        {
            int pageSize = 1000;
            int pageIndex = 1;
            bool deleteAll = true;
            bool isLastBatch = false;
            while (!isLastBatch)
            {
                PagingDataSet<GroupEntity> groups = groupService.Gets(pageSize, pageIndex);
                isLastBatch = pageIndex >= groups.PageCount;
                searchEngine.RebuildIndex(GroupIndexDocument.Convert(groups), deleteAll, isLastBatch);
                deleteAll = false;
                pageIndex++;
            }
        }

        public void Insert(GroupEntity group)
        {
            searchEngine.Insert(new[] { GroupIndexDocument.Convert(group) }, true);
        }

        public void Update(GroupEntity group)
        {
            // The old document is found by the group's Id field.
            searchEngine.Update(GroupIndexDocument.Convert(group), GroupIndexDocument.Id, true);
        }

        public void Delete(long groupId)
        {
            // The id is written as text, matching how Convert stores it.
            searchEngine.Delete(groupId.ToString(), GroupIndexDocument.Id, true);
        }

        public PagingDataSet<GroupEntity> Search(string keyword, int pageIndex, int pageSize)
        {
            // With no keyword no phrase is added, so the query is whatever the builder makes
            // without clauses.
            SearchBuilder sb = new SearchBuilder(10);
            if (!string.IsNullOrEmpty(keyword))
            {
                var fields = new Dictionary<string, BoostLevel>();
                // Name matches are boosted above description matches.
                fields.Add(GroupIndexDocument.Name, BoostLevel.L5);
                fields.Add(GroupIndexDocument.Description, BoostLevel.L3);
                sb.WithPhrases(fields, keyword, Occur.SHOULD, false);
            }

            Query query = null;
            Filter filter = null;
            Sort sort = null;
            sb.BuildQuery(out query, out filter, out sort);
            var hits = searchEngine.Search(query, filter, sort, pageIndex, pageSize);
            // Ids come from the stored Id field; the page totals come from the hits, not from the
            // loaded groups.
            var groupIds = hits.Select(doc => long.Parse(doc.Get(GroupIndexDocument.Id))).ToList();
            return new PagingDataSet<GroupEntity>(groupService.Gets(groupIds))
            {
                TotalRecords = hits.TotalRecords,
                PageSize = hits.PageSize,
                PageIndex = hits.PageIndex,
                QueryDuration = hits.QueryDuration
            };
        }
    }
}
