/*
 * Declares queries over user-to-team membership records. They cover single lookups by user and
 * team, paged listings, and id lists of members, managers, spectators and the leader, plus
 * deletion and moving one user's data to another.
 */
using System.Collections.Generic;
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Users.Repositories
{
    public interface IUserInTeamRepository : IRepository<UserInTeam>
    {
        UserInTeam GetUserInTeam(long userId, long teamId);

        PagingDataSet<UserInTeam> GetUserInTeams(long userId, string tenantTypeId, bool includeLeader, int pageSize, int pageIndex);

        /// <summary>
        /// A call with two arguments, or with an int third argument, binds here; a bool third
        /// argument binds to the overload with isIncludeSpectator.
        /// </summary>
        IEnumerable<long> GetTeamMemberIds(long teamId, bool isIncludeManager, int? topNumber = null);

        IEnumerable<long> GetTeamManagerIds(long teamId, bool isIncludeLeader = true);

        long GetTeamLeaderId(long teamId);

        IEnumerable<long> GetNewTeamMemberIds(IEnumerable<long> teamIds, int topNumber);

        IEnumerable<long> GetTeamMemberIds(long projectId, bool isIncludeManager, bool isIncludeSpectator, int? topNumber = null);

        IEnumerable<long> GetSpectatorMemberIds(long projectId);

        bool Delete(long? userId, long? teamId);

        void TakeoverUserData(long fromUserId, long toUserId);

        PagingDataSet<UserInTeam> GetPagingUserInTeams(IEnumerable<long> ownerIds, IEnumerable<long> exceptUserIds, int pageSize, int pageIndex);
    }
}
