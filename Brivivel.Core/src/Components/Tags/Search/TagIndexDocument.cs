/*
 * Turns tags into Lucene documents with two fields, Id and TagName. Both fields are stored, so a
 * hit can return the name, and both are analyzed.
 */
using System;
using System.Collections.Generic;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Brivivel.Utilities;
using Brivivel.Search;

namespace Brivivel.Core.Components.Tags.Search
{
    /// <summary>
    /// 标签索引文档
    /// </summary>
    public class TagIndexDocument
    {
        public static readonly string Id = "Id";
        public static readonly string TagName = "TagName";

        /// <summary>
        /// 转换
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public static Document Convert(Tag tag)
        {

            var document = new Document();
            // The Id is written as a string; the searcher deletes and updates index entries by
            // matching this field against tagId.ToString().
            document.Add(new Field(Id, tag.Id.ToString(), Field.Store.YES, Lucene.Net.Documents.Field.Index.ANALYZED));
            // The name is trimmed before indexing, so surrounding spaces never reach the index.
            document.Add(new Field(TagName, tag.TagName.Trim(), Field.Store.YES, Lucene.Net.Documents.Field.Index.ANALYZED));
            return document;
        }

        /// <summary>
        /// 转换
        /// </summary>
        /// <param name="tags"></param>
        /// <returns></returns>
        public static IEnumerable<Document> Convert(IEnumerable<Tag> tags)
        {
            // The list is filled right away, so every tag is converted before the call returns.
            var documents = new List<Document>();
            foreach (var tag in tags)
            {
                var document = Convert(tag);
                documents.Add(document);
            }
            return documents;
        }
    }
}
