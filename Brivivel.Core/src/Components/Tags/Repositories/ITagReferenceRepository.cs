/*
 * Declares storage for tag references, which are records keyed by a tag id, a reference id and a
 * tenant type id. Callers add, look up, page, rank and delete them through these members, and the
 * generic repository contract it extends supplies the rest.
 */
using System.Collections.Generic;
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Tags.Repositories
{
    public interface ITagReferenceRepository : IRepository<TagReference>
    {
        void AddTagReference(Tag tag, long referenceId, string referenceTenantTypeId);

        void DeleteTagReference(long tagId, long referenceId, string referenceTenantTypeId);

        /// <summary>
        /// Takes only a tag id, so unlike the overload above, no reference id or tenant type
        /// narrows the delete.
        /// </summary>
        void DeleteTagReference(long tagId);

        IEnumerable<TagReference> GetTagReferences(IEnumerable<long> referenceIds, string referenceTenantTypeId);

        PagingDataSet<TagReference> GetPagingTagReferences(long tagId, string referenceTenantTypeId, int pageSize, int pageIndex);

        IEnumerable<KeyValuePair<long, long>> GetTopReferenceIds(int topNumer, string referenceTenantTypeId, params long[] tagIds);

        IEnumerable<KeyValuePair<long, long>> GetTopTags(int topNumber, long? referenceId, string referenceTenantTypeId);

        TagReference Get(long tagId, long referenceId, string referenceTenantTypeId);

        void DeleteUserData(long userId);

        IEnumerable<KeyValuePair<Tag, int>> GetTopicNameCountPair(int topNumber, long ownerId, string tenantTypeId);
    }
}
