/*
 * Reads and maintains UserInTeam rows, which link a user to a team or project whose id is stored
 * in OwnerId. Queries are built with the PetaPoco Sql builder and run either through a fresh DAO
 * from CreateDAO or through the base repository's GetPagingEntities, which returns whole entities
 * page by page. Only GetUserInTeam uses the cache, and its key carries the user's "userId" area
 * version, so increasing that version elsewhere makes older entries unreachable. Several queries
 * drop banned users through a not-exists subquery on Users, and Delete and TakeoverUserData are
 * the only methods in this class that write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brivivel.Caching;
using Brivivel.Database.Paging;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Users.Repositories
{
    public class UserInTeamRepository : Repository<UserInTeam>, IUserInTeamRepository
    {
        public UserInTeam GetUserInTeam(long userId, long teamId)
        {
            // The key embeds the version, e.g. user 5, team 9, version 3 gives
            // "GetUserInTeam::userId:5-teamId:9--version:3". Once the version rises to 4 the old
            // key is never asked for again, so the next call misses and reloads from the database.
            var cacheKey = string.Format("GetUserInTeam::userId:{0}-teamId:{1}--version:{2}", userId, teamId, RealTimeCacheHelper.GetAreaVersion("userId", userId));
            var userInTeam = cacheService.Get<UserInTeam>(cacheKey);
            if (userInTeam == null)
            {
                var sql = Sql.Builder.Where("userId = @0 and OwnerId = @1", userId, teamId);
                var userInTeams = CreateDAO().Fetch<UserInTeam>(sql);
                // Only a found row is cached, so a user who is not in the team causes a database
                // query on every call. If several rows match, the first one fetched is returned.
                if (userInTeams != null && userInTeams.Count() > 0)
                {
                    userInTeam = userInTeams.ElementAt(0);
                    cacheService.Add(cacheKey, userInTeam, CachingExpirationType.ObjectCollection);
                }
            }

            return userInTeam;
        }

        /// <summary>
        /// A null or empty tenantTypeId adds no tenant filter. When includeLeader is false, rows
        /// where isLeader is true are left out. The results come back newest join first.
        /// </summary>
        public PagingDataSet<UserInTeam> GetUserInTeams(long userId, string tenantTypeId, bool includeLeader, int pageSize, int pageIndex)
        {
            var sql = Sql.Builder.Where("userId = @0", userId);
            if (!string.IsNullOrEmpty(tenantTypeId))
            {
                sql.Where("tenantTypeId = @0", tenantTypeId);
            }
            if (!includeLeader)
            {
                sql.Where("isLeader = @0", false);
            }
            //获取用户在项目中的人员集合优先按照加入时间进行排序
            sql.OrderBy("JoinDate desc");
            return GetPagingEntities(pageSize, pageIndex, sql);
        }

        /// <summary>
        /// 获取团队的成员ID，不包括被禁用的用户
        /// </summary>
        /// <param name="teamId"></param>
        /// <param name="isIncludeManager"></param>
        /// <param name="topNumber"></param>
        /// <returns></returns>
        public IEnumerable<long> GetTeamMemberIds(long teamId, bool isIncludeManager, int? topNumber = null)
        {
            // The subquery binds true, so any user whose Users row has IsBanned set is dropped.
            var sql = Sql.Builder
                .Select("userId")
                .From("UserInTeam")
                .Where("ownerId = @0", teamId)
                .Where("not exists(select 1 from Users where Users.UserId=UserInTeam.UserId and Users.IsBanned=@0)", true);
            if (!isIncludeManager)
            {
                // Both @0 placeholders bind the same false value. Only rows that are neither
                // manager nor leader pass this filter.
                sql.Where("isManager = @0 and isLeader = @0", false);
            }
            sql.OrderBy("JoinDate asc");
            if (topNumber.HasValue)
            {
                // With topNumber set, only the first topNumber UserId keys in earliest-join order
                // come back. They arrive as objects and are cast to long.
                return CreateDAO().FetchTopPrimaryKeys(topNumber.Value, "UserId", sql).Cast<long>();
            }
            else
            {
                return CreateDAO().Fetch<long>(sql);
            }
        }

        ///<summary>
        /// 获取项目成员(isIncludeSpectator为true，只获取观察员；false，获取不包括观察员的参与者。)
        ///</summary>
        public IEnumerable<long> GetTeamMemberIds(long teamId, bool isIncludeManager, bool isIncludeSpectator, int? topNumber = null)
        {
            var sql = Sql.Builder
                .Select("userId")
                .From("UserInTeam")
                .Where("ownerId = @0", teamId)
                .Where("not exists(select 1 from Users where Users.UserId=UserInTeam.UserId and Users.IsBanned=@0)", true);
            if (!isIncludeManager)
            {
                sql.Where("isManager = @0 and isLeader = @0", false);
            }
            // A true isIncludeSpectator returns spectators only. A false value returns only rows
            // whose IsSpectator is not true.
            if (isIncludeSpectator)
            {
                sql.Where("IsSpectator = @0", true);
            }
            else
            {
                sql.Where("IsSpectator <> @0", true);
            }
            sql.OrderBy("JoinDate asc");
            if (topNumber.HasValue)
            {
                return CreateDAO().FetchTopPrimaryKeys(topNumber.Value, "UserId", sql).Cast<long>();
            }
            else
            {
                return CreateDAO().Fetch<long>(sql);
            }
        }

        /// <summary>
        /// 获取团队管理者ID
        /// </summary>
        /// <param name="teamId"></param>
        /// <param name="isIncludeLeader"></param>
        /// <returns></returns>
        public IEnumerable<long> GetTeamManagerIds(long teamId, bool isIncludeLeader)
        {
            // isManager must always be true. Passing false for isIncludeLeader removes managers
            // who are also leaders. Banned users are not filtered here.
            var sql = Sql.Builder
                .Select("userId")
                .From("UserInTeam")
                .Where("ownerId = @0 and isManager = @1", teamId, true);

            if (!isIncludeLeader)
            {
                sql.Where("isLeader = @0", false);
            }
            return CreateDAO().Fetch<long>(sql);
        }

        /// <summary>
        /// 获取项目的领导（只有一个领导）
        /// </summary>
        /// <param name="teamId"></param>
        /// <returns></returns>
        public long GetTeamLeaderId(long teamId)
        {
            var sql = Sql.Builder
                .Select("userId")
                .From("UserInTeam")
                .Where("ownerId = @0 and isLeader = @1", teamId, true);

            // ExecuteScalar reads the first column of the first row, so if several leader rows
            // matched, only one id would be returned.
            return CreateDAO().ExecuteScalar<long>(sql);
        }

        // 获取项目中最近3个月加入的最新成员
        public IEnumerable<long> GetNewTeamMemberIds(IEnumerable<long> teamIds, int topNumber)
        {
            // The cutoff is three months before the current UTC time, and PetaPoco expands
            // @teamIds into an IN list. Page 1 with page size topNumber yields the newest
            // topNumber rows. A user who joined several of the teams can appear more than once,
            // because ids are not de-duplicated.
            var sql = Sql.Builder
                 .Select("*")
                 .From("UserInTeam")
                 .Where("ownerId in (@teamIds)", new { teamIds = teamIds })
                 .Where("JoinDate > @0", DateTime.UtcNow.AddMonths(-3))
                .OrderBy("JoinDate desc");
            return GetPagingEntities(topNumber, 1, sql).Select(n => n.UserId);
        }

        public PagingDataSet<UserInTeam> GetPagingUserInTeams(IEnumerable<long> ownerIds, IEnumerable<long> exceptUserIds, int pageSize, int pageIndex)
        {
            var sql = Sql.Builder.Where("OwnerId in (@ownerIds)", new { ownerIds = ownerIds })
                .Where("not exists(select 1 from Users where Users.UserId=UserInTeam.UserId and Users.IsBanned=@0)", true);
            // A null or empty exceptUserIds adds no NOT IN clause, so no user is excluded.
            if (exceptUserIds != null && exceptUserIds.Count() > 0)
            {
                sql.Where("UserId not in (@exceptUserIds)", new { exceptUserIds = exceptUserIds });
            }
            // Rows are grouped by owner. Within each owner the leader comes first, then managers,
            // then the newest members.
            sql.OrderBy("OwnerId").OrderBy("IsLeader desc").OrderBy("IsManager desc").OrderBy("JoinDate desc");
            return GetPagingEntities(pageSize, pageIndex, sql);
        }
        
        ///<summary>获取全局观察员ID列表</summary>
        public IEnumerable<long> GetSpectatorMemberIds(long projectId)
        {
            // Returns spectators who are neither manager nor leader, compared against the literal
            // 1. Banned users are not filtered here.
            var sql = Sql.Builder
                .Select("userId")
                .From("UserInTeam")
                .Where("ownerId = @0 and IsSpectator=@1 and IsManager <>1 and IsLeader <>1", projectId, true);
            return CreateDAO().Fetch<long>(sql);
        }

        /// <summary>
        /// 删除用户在项目中的关系
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="teamId"></param>
        /// <returns></returns>
        public bool Delete(long? userId, long? teamId)
        {
            // With both ids null the method returns false without touching the database. In every
            // other case it returns true, even when no row matched.
            if (!userId.HasValue && !teamId.HasValue)
            {
                return false;
            }

            var sql = Sql.Builder.Append("select * from UserInTeam");
            if (userId.HasValue)
            {
                sql.Where("userId = @0", userId);
            }
            if (teamId.HasValue)
            {
                sql.Where("ownerId = @0", teamId);
            }
            // A single page of int.MaxValue loads every matching row. Each row is then removed
            // through the entity-level Delete, one call per row, instead of one bulk statement.
            var deleteUserInTeam = GetPagingEntities(int.MaxValue, 1, sql);
            foreach (var uit in deleteUserInTeam)
            {
                Delete(uit);
            }
            return true;
        }

        /// <summary>
        /// 将用户在项目中的关系移交给另一用户
        /// </summary>
        /// <param name="fromUserId"></param>
        /// <param name="toUserId"></param>
        public void TakeoverUserData(long fromUserId, long toUserId)
        {
            // Runs as a single UPDATE that moves every membership of fromUserId to toUserId,
            // without going through entity-level Delete or Update calls.
            var sql = Sql.Builder.Append("update UserInTeam set userId = @0", toUserId)
                 .Where("userId = @0", fromUserId);
            CreateDAO().Execute(sql);
        }
    }
}
