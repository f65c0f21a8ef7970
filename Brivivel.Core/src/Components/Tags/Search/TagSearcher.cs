/*
 * Keeps a Lucene index of tag names under App_Data/IndexFiles/Tag and answers name searches from
 * it. The constructor binds a search engine to that folder. RebuildIndex reads every tag through
 * the injected TagService in batches, while Insert, Update and Delete change single entries,
 * matching them through the Id field of TagIndexDocument.
 */
using Brivivel.Search;
using Brivivel.Utilities;
using Lucene.Net.Documents;
using Lucene.Net.Search;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Brivivel.Core.Components.Tags.Search
{
    public class TagSearcher : ISearcher
    {
        /// <summary>
        /// This must be set before RebuildIndex runs, since that method reads its tag pages through
        /// this service.
        /// </summary>
        public TagService tagService { get; set; }

        private ISearchEngine searchEngine;

        public TagSearcher()
        {
            Name = "标签搜索";

            var indexRelativePath = "~/App_Data/IndexFiles/Tag";
            // The physical path is exposed for callers; the engine itself is created from the
            // relative path.
            IndexPath = WebUtility.GetPhysicalFilePath(indexRelativePath);

            searchEngine = Brivivel.Search.SearcherFactory.GetSearchEngine(indexRelativePath);
        }

        public string Name { get; private set; }

        public string IndexPath { get; private set; }

        public ISearchEngine SearchEngine { get { return searchEngine; } }


        public void RebuildIndex()
        {
            // Tags are read 1000 per page. The first batch is passed with isFirst true and the
            // last with hasAll true. For 2500 tags, PageCount is 3: pages 1 and 2 go with hasAll
            // false and page 3 with hasAll true. When PageCount is 0 or 1, the loop runs once and
            // both flags are true.
            var pageSize = 1000;
            var pageIndex = 1;
            var isFirst = true;
            var hasAll = false;
            while (!hasAll)
            {
                var resultSets = tagService.Gets(pageSize, pageIndex);
                hasAll = pageIndex >= resultSets.PageCount;
                var tempDocuments = TagIndexDocument.Convert(resultSets);
                searchEngine.RebuildIndex(tempDocuments, isFirst, hasAll);
                isFirst = false;
                pageIndex++;
            }
        }

        public void Insert(Tag tag)
        {
            Insert(new[] { tag });
        }

        public void Insert(IEnumerable<Tag> tags)
        {
            var documents = TagIndexDocument.Convert(tags);
            this.searchEngine.Insert(documents, true);
        }

        public void Delete(long tagId)
        {
            // Removes the index entry whose Id field equals the tag id in text form.
            this.searchEngine.Delete(tagId.ToString(), TagIndexDocument.Id, true);
        }

        public void Delete(IEnumerable<long> tagIds)
        {
            // Each id is deleted by its own engine call.
            foreach (var tagId in tagIds)
            {
                this.Delete(tagId);
            }
        }

        public void Update(Tag tag)
        {
            Update(new[] { tag });
        }

        public void Update(IEnumerable<Tag> tags)
        {
            var documents = TagIndexDocument.Convert(tags);
            // Existing entries are matched on their Id field and replaced with the freshly
            // converted documents.
            this.searchEngine.Update(documents, TagIndexDocument.Id, true);
        }

        public IEnumerable<string> Search(string keyword, int topNumber, long ownerId = 0)
        {
            Dictionary<string, BoostLevel> boostFields = new Dictionary<string, BoostLevel>();
            // Only the TagName field is searched, with a Higher boost.
            boostFields.Add(TagIndexDocument.TagName, BoostLevel.Higher);
            SearchBuilder builder = new SearchBuilder();
            builder.WithPhrases(boostFields, keyword);

            Query query = null; Filter filter = null; Sort sort = null;
            builder.BuildQuery(ref query, ref filter, ref sort);

            var resultSets = this.searchEngine.Search(query, filter, sort, topNumber);
            // Returns the stored tag names of at most topNumber hits, not tag objects.
            return resultSets.Select(d => d.Get(TagIndexDocument.TagName));
        }
    }
}
