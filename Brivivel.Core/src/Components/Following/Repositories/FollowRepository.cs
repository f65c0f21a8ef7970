/*
 * Runs the SQL behind follow lookups. This covers single pair reads and paged lists of followed
 * users and followers, which skip banned users and can be limited to an organization owner's team
 * members. It also covers a window of recent follows and deletes of orphaned or per-user rows.
 */
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.Paging;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brivivel.Core.Components.Following.Repositories
{
    public class FollowRepository : Brivivel.Database.Repositories.Repository<Follow>, IFollowRepository
    {
        public Follow Get(long userId, long followedUserId)
        {
            // Only a WHERE clause is built; FirstOrDefault returns null when the pair has no row,
            // which FollowService treats as not followed.
            var sql = Sql.Builder
                            .Where("UserId = @0 and FollowedUserId = @1", userId, followedUserId);
            Follow follow = CreateDAO().FirstOrDefault<Follow>(sql);
            return follow;
        }

        public PagingDataSet<Follow> GetFollowed(long userId, long? ownerId, int pageSize, int pageIndex)
        {
            var sql = Sql.Builder
                .Select("Follow.*")
                .From("Follow")
                .LeftJoin("Users").On("Follow.FollowedUserId=Users.UserId")
                .Where("Users.IsBanned=@0", false);

            if (ownerId.HasValue)
            {
                // With an owner, only followed users listed in UserInTeam for that owner under the
                // Organization tenant type remain.
                sql.Where("FollowedUserId in (select UserId from UserInTeam where OwnerId=@0 and TenantTypeId=@1)", ownerId, TenantTypeIds.Instance().Organization());
            }
            sql.Where("Follow.UserId=@0", userId);
            sql.OrderBy("Follow.Id Desc");
            return GetPagingEntities(pageSize, pageIndex, sql);
        }

        public PagingDataSet<Follow> GetFollower(long userId, long? ownerId, int pageSize, int pageIndex)
        {
            var sql = Sql.Builder
                            .Select("Follow.*")
                            .From("Follow")
                            .LeftJoin("Users").On("Follow.UserId=Users.UserId")
                            .Where("Users.IsBanned=@0", false);

            if (ownerId.HasValue)
            {
                sql.Where("Follow.UserId in (select UserId from UserInTeam where OwnerId=@0 and TenantTypeId=@1)", ownerId, TenantTypeIds.Instance().Organization());
            }
            sql.Where("Follow.FollowedUserId=@0", userId);
            sql.OrderBy("Follow.Id Desc");
            return GetPagingEntities(pageSize, pageIndex, sql);

        }

        public IEnumerable<Follow> GetRecent(DateTime lastStart)
        {
            // Returns follows created at or after lastStart, ordered by UserId descending.
            var sql = Sql.Builder.Where("DateCreated >= @0", lastStart)
                .OrderBy("UserId DESC");
            IEnumerable<Follow> followList = CreateDAO().Fetch<Follow>(sql);
            return followList;
        }


        public void DeleteUselessData()
        {
            // Two deletes run in one batch, removing rows whose follower or whose followed user no
            // longer exists in Users.
            var sql = Sql.Builder
                        .Append("delete from Follow where not exists(select 1 from Users where Users.UserId=Follow.UserId)")
                        .Append("delete from Follow where not exists(select 1 from Users where Users.UserId=Follow.FollowedUserId)");
            CreateDAO().Execute(sql);
        }



        public void DeleteUserData(long userId)
        {
            // Removes the user's rows in both directions, as follower and as followed.
            var sql = Sql.Builder.Append("delete from Follow where UserId=@0 or FollowedUserId=@0",  userId);
            CreateDAO().Execute(sql);
        }
    }
}
