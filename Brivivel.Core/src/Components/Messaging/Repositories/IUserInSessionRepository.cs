/*
 * Declares the user-to-session link, read as one pair or as all links of a session or of a user.
 */
using Brivivel.Database.Repositories;
using System.Collections.Generic;

namespace Brivivel.Core.Components.Messaging.Repositories
{
    public interface IUserInSessionRepository : IRepository<UserInSession>
    {
        UserInSession Get(long userId, long sessionId);

        IEnumerable<UserInSession> GetsBySessionId(long sessionId);

        IEnumerable<UserInSession> GetsByUserId(long userId);
    }
}
