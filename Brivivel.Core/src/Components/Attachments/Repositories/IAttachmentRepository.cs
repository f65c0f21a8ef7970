/*
 * Declares attachment queries on top of IRepository: version histories, lists per user or per
 * knowledge base, lookup by stored path and name, counts per period, and handing ownership between
 * users.
 */
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;
using System;
using System.Collections.Generic;
namespace Brivivel.Core.Components.Attachments.Repositories
{
    public interface IAttachmentRepository : IRepository<Attachment>
    {
        IEnumerable<Attachment> GetHistories(long attachmentId, int topNum);

        IEnumerable<Attachment> GetUselessAttachments();

        IEnumerable<Attachment> GetUserAttachments(long userId);

        PagingDataSet<Attachment> GetUserAttachments(long userId, int pageSize, int pageIndex);

        /// <summary>
        /// kbId is nullable, so a call may pass no knowledge base id.
        /// </summary>
        PagingDataSet<Attachment> GetsInKB(long? kbId, int pageSize, int pageIndex);

        void TakeoverUserData(long fromUserId, long toUserId);

        IEnumerable<Attachment> GetsByStorePathName(string storePath, string storeName);

        /// <summary>
        /// Takes dates and a Day or Month StatisticType and returns a sequence of int counts.
        /// </summary>
        IEnumerable<int> GetAttachmentCount(IEnumerable<DateTime> dateTimes, KnowledgeManagement.StatisticType statisticType);
    }
}
