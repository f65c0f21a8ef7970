using System.Collections.Generic;
using System.Linq;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.Wikies;
using Brivivel.Core.Security.Authorize;
using Brivivel.Database.Paging;
using Brivivel.Search;
using Brivivel.Utilities;
using Lucene.Net.Search;

namespace Brivivel.Core.Components.KnowledgeManagement.Search
{
    /// <summary>
    /// Keeps the Lucene index of the knowledge (wikis and attachments filed in knowledge bases)
    /// under App_Data/IndexFiles/Knowledge and searches it.
    /// </summary>
    public class KnowledgeSearcher : ISearcher
    {
        private ISearchEngine searchEngine;

        public KnowledgeService knowledgeService { get; set; }

        public WikiService wikiService { get; set; }

        public AttachmentService attachmentService { get; set; }

        public KnowledgeSearcher()
        {
            Name = "知识搜索";
            string path = "~/App_Data/IndexFiles/Knowledge";
            IndexPath = WebUtility.GetPhysicalFilePath(path);
            searchEngine = Brivivel.Search.SearcherFactory.GetSearchEngine(path);
        }

        public string Name { get; private set; }

        public string IndexPath { get; private set; }

        public ISearchEngine SearchEngine
        {
            get { return searchEngine; }
        }

        /// <summary>
        /// Indexes, 1000 at a time, the published wikis and then the attachments filed in a
        /// knowledge base; drafts and history rows (ReferenceId set) stay out, as the index event
        /// modules leave them out.
        /// </summary>
        public void RebuildIndex()
        {
            int pageSize = 1000;
            bool isBeginning = true;

            // The wikis never end the rebuild; the attachments' last page does.
            for (int pageIndex = 1; ; pageIndex++)
            {
                var wikis = wikiService.GetsInKB((IEnumerable<long>)null, OrderBy.Default, pageSize, pageIndex);
                var documents = wikis.Where(n => !n.IsDraft && n.ReferenceId == 0)
                    .Select(n => KnowledgeIndexDocument.Convert(n)).ToList();
                searchEngine.RebuildIndex(documents, isBeginning, false);
                isBeginning = false;
                if (pageIndex >= wikis.PageCount)
                {
                    break;
                }
            }

            for (int pageIndex = 1; ; pageIndex++)
            {
                var attachments = attachmentService.GetsInKB(null, pageSize, pageIndex);
                bool isEnding = pageIndex >= attachments.PageCount;
                var documents = attachments.Where(n => n.ReferenceId == 0)
                    .Select(n => KnowledgeIndexDocument.Convert(n)).ToList();
                searchEngine.RebuildIndex(documents, false, isEnding);
                if (isEnding)
                {
                    break;
                }
            }
        }

        public void Insert(Knowledge knowledge)
        {
            searchEngine.Insert(new[] { KnowledgeIndexDocument.Convert(knowledge) }, true);
        }

        public void Update(Knowledge knowledge)
        {
            searchEngine.Update(KnowledgeIndexDocument.Convert(knowledge), KnowledgeIndexDocument.Id, true);
        }

        public void Delete(long knowledgeId)
        {
            searchEngine.Delete(knowledgeId.ToString(), KnowledgeIndexDocument.Id, true);
        }

        /// <summary>
        /// Searches the knowledge by keywords (each must match).
        /// </summary>
        /// <param name="kbId">Knowledge base to search in; null for all of them.</param>
        /// <param name="checkPermission">Leave out what the user may not view.</param>
        /// <param name="userId">The user whose view permission counts; null for the current user.</param>
        /// <param name="rangeType">Media type to keep; All, Other or none (0) keep every type.</param>
        /// <param name="searchRange">Title or Tag: the keywords are looked for in that field
        /// only, else in title, tags, summary and body. KB: the knowledge base itself only,
        /// else with all the bases below it.</param>
        /// <param name="orderBy">Default and Recommended: by relevance when there are keywords,
        /// else by last modification.</param>
        public PagingDataSet<Knowledge> Search(long? kbId = null, bool checkPermission = false, long? userId = null, MediaType rangeType = MediaType.All, KnowledgeSearchRange searchRange = KnowledgeSearchRange.All, OrderBy orderBy = OrderBy.Default, int pageSize = 20, int pageIndex = 1, params string[] keywords)
        {
            return Search(kbId, checkPermission, userId, rangeType, searchRange, orderBy, pageSize, pageIndex, keywords, null);
        }

        /// <summary>
        /// As the other Search, and besides the knowledge must carry at least one of tagNames
        /// (when given).
        /// </summary>
        public PagingDataSet<Knowledge> Search(long? kbId, bool checkPermission, long? userId, MediaType rangeType, KnowledgeSearchRange searchRange, OrderBy orderBy = OrderBy.Default, int pageSize = 20, int pageIndex = 1, IEnumerable<string> keywords = null, IEnumerable<string> tagNames = null)
        {
            pageSize = pageSize > 0 ? pageSize : 1;
            pageIndex = pageIndex > 0 ? pageIndex : 1;
            var words = (keywords ?? Enumerable.Empty<string>()).Where(n => !string.IsNullOrWhiteSpace(n)).ToList();

            var builder = new SearchBuilder();
            foreach (var word in words)
            {
                if (searchRange == KnowledgeSearchRange.Tag)
                {
                    builder.WithPhrases(KeywordFields(searchRange), word.Trim().ToLower(), Occur.SHOULD, false);
                }
                else
                {
                    builder.WithPhrases(KeywordFields(searchRange), ClauseScrubber.SegmentForPhraseQuery(word), Occur.SHOULD, false);
                }
            }

            var tags = (tagNames ?? Enumerable.Empty<string>()).Where(n => !string.IsNullOrWhiteSpace(n)).Select(n => n.Trim().ToLower()).ToList();
            if (tags.Count > 0)
            {
                builder.WithFields(KnowledgeIndexDocument.Tag, tags, false, null, true);
            }

            if (kbId.HasValue)
            {
                var kbIds = new List<string> { kbId.Value.ToString() };
                if (searchRange != KnowledgeSearchRange.KB)
                {
                    kbIds.AddRange(knowledgeService.GetChildKBs(kbId.Value, true).Select(n => n.Id.ToString()));
                }
                builder.WithFields(KnowledgeIndexDocument.KBId, kbIds, true, null, true);
            }

            var mediaTypes = MediaTypeTerms(rangeType);
            if (mediaTypes != null)
            {
                builder.WithFields(KnowledgeIndexDocument.MediaTypes, mediaTypes, true, null, true);
            }

            Query query = null; Filter filter = null; Sort sort = null;
            builder.BuildQuery(ref query, ref filter, ref sort);
            sort = GetSort(orderBy, words.Count > 0);

            if (!checkPermission)
            {
                var page = searchEngine.Search(query, filter, sort, pageIndex, pageSize);
                return new PagingDataSet<Knowledge>(GetKnowledges(page))
                {
                    TotalRecords = page.TotalRecords,
                    PageSize = page.PageSize,
                    PageIndex = page.PageIndex,
                    QueryDuration = page.QueryDuration
                };
            }

            // Permissions are not in the index: every hit is loaded and checked, then the page is
            // cut from those the user may view, so that the count and the pages stay right.
            var total = searchEngine.Search(query, filter, sort, 1, 1).TotalRecords;
            var all = total > 0 ? searchEngine.Search(query, filter, sort, (int)total) : Enumerable.Empty<Lucene.Net.Documents.Document>();
            long viewerId = userId ?? 0;
            var permitted = GetKnowledges(all).Where(n => Authorizer.Instance().Knowledge_View(n, viewerId)).ToList();
            return new PagingDataSet<Knowledge>(permitted.Skip((pageIndex - 1) * pageSize).Take(pageSize))
            {
                TotalRecords = permitted.Count,
                PageSize = pageSize,
                PageIndex = pageIndex
            };
        }

        /// <summary>
        /// The fields a keyword is looked for in, with their weights.
        /// </summary>
        private static Dictionary<string, BoostLevel> KeywordFields(KnowledgeSearchRange searchRange)
        {
            var fields = new Dictionary<string, BoostLevel>();
            switch (searchRange)
            {
                case KnowledgeSearchRange.Title:
                    fields.Add(KnowledgeIndexDocument.Name, BoostLevel.Level6);
                    break;
                case KnowledgeSearchRange.Tag:
                    fields.Add(KnowledgeIndexDocument.Tag, BoostLevel.Level6);
                    break;
                default:
                    fields.Add(KnowledgeIndexDocument.Name, BoostLevel.Level6);
                    fields.Add(KnowledgeIndexDocument.Tag, BoostLevel.Level4);
                    fields.Add(KnowledgeIndexDocument.Summary, BoostLevel.Level2);
                    fields.Add(KnowledgeIndexDocument.Body, BoostLevel.Level0);
                    break;
            }
            return fields;
        }

        /// <summary>
        /// The MediaType terms of which a hit must hold one; null for no filter. Attachments are
        /// indexed with the All term besides their own type, Office, PDF and text files with the
        /// Document term too.
        /// </summary>
        private static IEnumerable<string> MediaTypeTerms(MediaType mediaType)
        {
            switch (mediaType)
            {
                // 0: no type chosen.
                case (MediaType)0:
                case MediaType.All:
                case MediaType.Other:
                    return null;
                case MediaType.Attachment:
                    return new[] { ((int)MediaType.All).ToString() };
                case MediaType.Multimedia:
                    return new[] { ((int)MediaType.Audio).ToString(), ((int)MediaType.Video).ToString() };
                default:
                    return new[] { ((int)mediaType).ToString() };
            }
        }

        /// <summary>
        /// The sort of the hits; null sorts by relevance.
        /// </summary>
        private static Sort GetSort(OrderBy orderBy, bool hasKeywords)
        {
            switch (orderBy)
            {
                case OrderBy.ByName:
                    return new Sort(new SortField(KnowledgeIndexDocument.NameToSort, SortFieldType.STRING, false));
                case OrderBy.ByHitCountDesc:
                    return new Sort(new SortField(KnowledgeIndexDocument.HitCount, SortFieldType.INT32, true));
                case OrderBy.DateCreateAsc:
                case OrderBy.AsceToDate:
                    return new Sort(new SortField(KnowledgeIndexDocument.DateCreated, SortFieldType.STRING, false));
                case OrderBy.DateCreated:
                case OrderBy.DateCreatedDesc:
                case OrderBy.DateCreated_Desc:
                case OrderBy.dateCreated_desc:
                case OrderBy.DateCreateDesc:
                case OrderBy.CreatedDateDescending:
                case OrderBy.Latest:
                case OrderBy.Recent:
                    return new Sort(new SortField(KnowledgeIndexDocument.DateCreated, SortFieldType.STRING, true));
                case OrderBy.Default:
                case OrderBy.Recommended:
                    if (hasKeywords)
                    {
                        return null;
                    }
                    break;
            }
            return new Sort(new SortField(KnowledgeIndexDocument.DateModified, SortFieldType.STRING, true));
        }

        /// <summary>
        /// The wikis and attachments of the hits, in the order of the hits, with their hit
        /// counts; hits whose item is gone are left out.
        /// </summary>
        private List<Knowledge> GetKnowledges(IEnumerable<Lucene.Net.Documents.Document> documents)
        {
            var ids = new List<long>();
            var wikiIds = new List<long>();
            var wikiType = ((int)MediaType.Wiki).ToString();
            foreach (var document in documents)
            {
                long id = long.Parse(document.Get(KnowledgeIndexDocument.Id));
                ids.Add(id);
                if (document.GetValues(KnowledgeIndexDocument.MediaTypes).Contains(wikiType))
                {
                    wikiIds.Add(id);
                }
            }

            var knowledges = new Dictionary<long, Knowledge>();
            if (wikiIds.Count > 0)
            {
                foreach (var wiki in wikiService.Gets(wikiIds).Where(n => n != null))
                {
                    wiki.KnowledgeHitCount = wiki.HitCount;
                    knowledges[wiki.Id] = wiki;
                }
            }
            var attachmentIds = ids.Except(wikiIds).ToList();
            if (attachmentIds.Count > 0)
            {
                foreach (var attachment in attachmentService.Gets(attachmentIds).Where(n => n != null))
                {
                    attachment.KnowledgeHitCount = attachment.HitCount;
                    knowledges[attachment.Id] = attachment;
                }
            }

            var result = new List<Knowledge>();
            foreach (var id in ids)
            {
                Knowledge knowledge;
                if (knowledges.TryGetValue(id, out knowledge))
                {
                    result.Add(knowledge);
                }
            }
            return result;
        }
    }
}
