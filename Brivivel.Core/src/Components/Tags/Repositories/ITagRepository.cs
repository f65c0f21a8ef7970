/*
 * Declares tag lookups beyond the generic repository: tree navigation from a tag id, keyword and
 * owner searches paged by pageSize and pageIndex, and a name lookup where ownerId may be null.
 */
using System.Collections.Generic;
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Tags.Repositories
{
    public interface ITagRepository : IRepository<Tag>
    {
        IEnumerable<Tag> GetChildTags(long tagId);

        PagingDataSet<Tag> Gets(string keyWords, string tenantTypeId, int pageSize, int pageIndex);

        IEnumerable<Tag> GetParentTags(long tagId);

        IEnumerable<Tag> GetBrotherTags(long tagId);

        IEnumerable<Tag> GetTagTree(long tagId, bool includeSelf);

        Tag Get(string tagName, long? ownerId, string tenantTypeId);

        PagingDataSet<Tag> GetTopics(long ownerId, string tenantTypeId, int pageSize, int pageIndex);
    }
}
