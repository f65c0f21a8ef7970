/*
 * Declares message session lookups: a user's paged and unread sessions, a session by owner id and
 * owner type string, one between two user ids, and deletion by id.
 */
using System;
using System.Collections.Generic;
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Messaging.Repositories
{
    public interface IMessageSessionRepository : IRepository<MessageSession>
    {
        PagingDataSet<MessageSession> GetUserSessions(long userId, int pageSize, int pageIndex);

        IEnumerable<MessageSession> GetUnReadSessions(long userId);

        MessageSession Get(long ownerId, String ownerType);

        /// <summary>
        /// 根据用户获取用户之间的会话信息
        /// </summary>
        MessageSession Get(long userId1, long userId2);

        /// <summary>
        /// 删除会话
        /// </summary>
        void Delete(long sessionId);
    }
}
