/*
 * Turns groups into Lucene documents for the group index, with field names that GroupSearcher uses
 * for its queries, updates and deletes.
 */
using System.Collections.Generic;
using System.Linq;
using Brivivel.Group.Models;
using Lucene.Net.Documents;

namespace Brivivel.Group.Search
{
    /// <summary>
    /// A group as an index document: its id, name and description.
    /// </summary>
    public class GroupIndexDocument
    {
        /// <summary>
        /// Field names shared by indexing and searching; renaming one means rebuilding the index.
        /// </summary>
        public static readonly string Id = "Id";
        public static readonly string Name = "Name";
        public static readonly string Description = "Description";

        public static Document Convert(GroupEntity group)
        {
            var document = new Document();
            // Not analyzed, so the id stays one exact term that Update and Delete can match.
            document.Add(new Field(Id, group.Id.ToString(), Field.Store.YES, Field.Index.NOT_ANALYZED));
            document.Add(new Field(Name, group.Name ?? string.Empty, Field.Store.YES, Field.Index.ANALYZED));
            // Analyzed for search but not stored, so hits cannot give it back.
            document.Add(new Field(Description, group.Description ?? string.Empty, Field.Store.NO, Field.Index.ANALYZED));
            return document;
        }

        public static IEnumerable<Document> Convert(IEnumerable<GroupEntity> groups)
        {
            // Converted eagerly, so every document exists before the batch reaches the engine.
            return groups.Select(Convert).ToList();
        }
    }
}
