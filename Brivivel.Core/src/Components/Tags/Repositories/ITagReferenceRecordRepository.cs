/*
 * Declares records linking a tag to a referenced object and user: deletion by tag, by tag and
 * object, or by user, handing records between users, top participant ids per tag, and filtered
 * lookup.
 */
using Brivivel.Database.Repositories;
using System.Collections.Generic;

namespace Brivivel.Core.Components.Tags.Repositories
{
    public interface ITagReferenceRecordRepository : IRepository<TagReferenceRecord>
    {
        void DeleteTagReferenceRecord(long tagId, long referenceId, string referenceTenantTypeId);

        void DeleteTagReferenceRecord(long tagId);

        void DeleteUserData(long userId);

        void TakeoverUserData(long fromUserId, long toUserId);

        IEnumerable<long> GetTopParticipateUserIds(int topNumber, long tagId);

        /// <summary>
        /// Each filter except referenceTenantTypeId is a nullable id, so any mix of tag, object and
        /// user can be given.
        /// </summary>
        IEnumerable<TagReferenceRecord> GetTagReferenceRecords(long? tagId, long? referenceId, string referenceTenantTypeId, long? userId);
    }
}
