/*
 * Declares message queries: paged messages of a session, and a user's unread messages and unread
 * counts, either in one session or across all.
 */
using System.Collections.Generic;
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;
namespace Brivivel.Core.Components.Messaging.Repositories
{
    public interface IMessageRepository : IRepository<Message>
    {
        PagingDataSet<Message> GetMessages(long sessionId, int pageSize, int pageIndex);

        IEnumerable<Message> GetUnReadMessages(long userId, long sessionId);

        int GetUnReadMessageCount(long userId);

        int GetUnReadMessageCount(long userId, long sessionId);
    }
}
