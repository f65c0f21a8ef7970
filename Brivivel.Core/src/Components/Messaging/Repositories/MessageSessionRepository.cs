/*
 * Reads and removes message sessions. A user's sessions come from joining MessageSession to
 * UserInSession on the session id. One query pages them by latest activity first, and another
 * returns only the sessions that have a later message than the user's read mark. Sessions can also
 * be found by owner, or, for user-owned sessions, by the pair of users in either order. Deleting a
 * session clears its messages, then the link rows, then the session itself.
 */
using System.Collections.Generic;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.Paging;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Messaging.Repositories
{
    /// <summary>
    /// Sessions; a user's sessions are those where the user has a UserInSession row.
    /// </summary>
    public class MessageSessionRepository : Repository<MessageSession>, IMessageSessionRepository
    {
        public PagingDataSet<MessageSession> GetUserSessions(long userId, int pageSize, int pageIndex)
        {
            // Id DESC breaks ties between sessions with the same LastMessageDate, so page
            // boundaries stay stable.
            var sql = new Sql("SELECT MessageSession.* FROM MessageSession INNER JOIN UserInSession ON UserInSession.SessionId = MessageSession.Id"
                + " WHERE UserInSession.UserId = @0 ORDER BY MessageSession.LastMessageDate DESC, MessageSession.Id DESC", userId);
            return GetPagingEntities(pageSize, pageIndex, sql);
        }

        public IEnumerable<MessageSession> GetUnReadSessions(long userId)
        {
            // A larger message id counts as later: LastMessageId 42 against LastReadMessageId 40
            // is unread, while 40 against 40 is not.
            var sql = new Sql("SELECT MessageSession.* FROM MessageSession INNER JOIN UserInSession ON UserInSession.SessionId = MessageSession.Id"
                + " WHERE UserInSession.UserId = @0 AND MessageSession.LastMessageId > UserInSession.LastReadMessageId"
                + " ORDER BY MessageSession.LastMessageDate DESC", userId);
            return CreateDAO().Fetch<MessageSession>(sql);
        }

        public MessageSession Get(long ownerId, string ownerType)
        {
            var sql = Sql.Builder.Where("OwnerId = @0", ownerId).Where("OwnerType = @0", ownerType);
            return CreateDAO().FirstOrDefault<MessageSession>(sql);
        }

        public MessageSession Get(long userId1, long userId2)
        {
            // Either argument may be the owner: Get(3, 7) finds a row with UserId 7 and OwnerId 3
            // as well as one with UserId 3 and OwnerId 7.
            var sql = Sql.Builder
                .Where("OwnerType = @0", TenantTypeIds.Instance().User())
                .Where("((UserId = @0 AND OwnerId = @1) OR (UserId = @1 AND OwnerId = @0))", userId1, userId2);
            return CreateDAO().FirstOrDefault<MessageSession>(sql);
        }

        /// <summary>
        /// Deletes the session with its messages and their links to it.
        /// </summary>
        public void Delete(long sessionId)
        {
            var dao = CreateDAO();
            // This must run before the next line, because it finds the messages through the
            // MessageInSession rows that the next line removes.
            dao.Execute("DELETE FROM Message WHERE Id IN (SELECT MessageId FROM MessageInSession WHERE SessionId = @0)", sessionId);
            dao.Execute("DELETE FROM MessageInSession WHERE SessionId = @0", sessionId);
            DeleteByEntityId(sessionId);
        }
    }
}
