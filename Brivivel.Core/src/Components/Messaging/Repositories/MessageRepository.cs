using System.Collections.Generic;
using Brivivel.Database.Paging;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Messaging.Repositories
{
    /// <summary>
    /// Messages of sessions. A message is unread for a user when another user sent it and its Id
    /// is above the user's LastReadMessageId in the session (0 without a UserInSession row).
    /// </summary>
    public class MessageRepository : Repository<Message>, IMessageRepository
    {
        public PagingDataSet<Message> GetMessages(long sessionId, int pageSize, int pageIndex)
        {
            // Newest first, so page 1 holds the latest messages of the session.
            var sql = new Sql("SELECT Message.* FROM Message INNER JOIN MessageInSession ON MessageInSession.MessageId = Message.Id WHERE MessageInSession.SessionId = @0 ORDER BY Message.Id DESC", sessionId);
            return GetPagingEntities(pageSize, pageIndex, sql);
        }

        public IEnumerable<Message> GetUnReadMessages(long userId, long sessionId)
        {
            // The LEFT JOIN keeps the session's messages when the user has no UserInSession row,
            // and COALESCE then sets the mark to 0, so every message from others counts as unread.
            // The user's own messages never count. Results come oldest first.
            var sql = new Sql("SELECT Message.* FROM Message"
                + " INNER JOIN MessageInSession ON MessageInSession.MessageId = Message.Id"
                + " LEFT JOIN UserInSession ON UserInSession.SessionId = MessageInSession.SessionId AND UserInSession.UserId = @0"
                + " WHERE MessageInSession.SessionId = @1 AND Message.UserId <> @0 AND Message.Id > COALESCE(UserInSession.LastReadMessageId, 0)"
                + " ORDER BY Message.Id", userId, sessionId);
            return CreateDAO().Fetch<Message>(sql);
        }

        public int GetUnReadMessageCount(long userId)
        {
            // The inner join sums over all the user's sessions; a session without a UserInSession
            // row for the user adds nothing.
            var sql = new Sql("SELECT COUNT(*) FROM MessageInSession"
                + " INNER JOIN UserInSession ON UserInSession.SessionId = MessageInSession.SessionId"
                + " INNER JOIN Message ON Message.Id = MessageInSession.MessageId"
                + " WHERE UserInSession.UserId = @0 AND Message.UserId <> @0 AND MessageInSession.MessageId > UserInSession.LastReadMessageId", userId);
            return CreateDAO().ExecuteScalar<int>(sql);
        }

        public int GetUnReadMessageCount(long userId, long sessionId)
        {
            // This uses the same rule as GetUnReadMessages, so it equals the length of that list
            // for the same user and session.
            var sql = new Sql("SELECT COUNT(*) FROM MessageInSession"
                + " INNER JOIN Message ON Message.Id = MessageInSession.MessageId"
                + " LEFT JOIN UserInSession ON UserInSession.SessionId = MessageInSession.SessionId AND UserInSession.UserId = @0"
                + " WHERE MessageInSession.SessionId = @1 AND Message.UserId <> @0 AND MessageInSession.MessageId > COALESCE(UserInSession.LastReadMessageId, 0)", userId, sessionId);
            return CreateDAO().ExecuteScalar<int>(sql);
        }
    }
}
