/*
 * Creates and looks up User rows on top of the generic Repository<User>. Lookups by user name go
 * through the cache under a key that carries the "userName" area version. OnUpdated increases that
 * version, so any update reported through it, such as a successful ResetPassword, makes the old
 * cached entry unreachable. Other lookups query the database directly or page through
 * GetPagingEntities, and one of them uses a cache-key factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brivivel.Core.Components.Points.Repositories;
using Brivivel.Caching;
using Brivivel.Database.Paging;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Users.Repositories
{
    public class UserRepository : Repository<User>, IUserRepository
    {

        #region 依赖注入

        public IPointRecordRepository pointRecordRepository { get; set; }

        #endregion

        public User Create(User user)
        {
            // Returns the same instance that was passed to Insert.
            Insert(user);
            return user;
        }

        public bool ResetPassword(User user, string newPassword)
        {
            if (user == null)
            {
                return false;
            }
            Sql sql = Sql.Builder;
            // Only the Password column is written. The in-memory user and the cache version change
            // only when a row was actually affected, so an unknown UserId returns false and leaves
            // both untouched.
            sql.Append("update Users set Password = @0 where UserId = @1", newPassword, user.UserId);
            var effectRows = CreateDAO().Execute(sql);
            if (effectRows > 0)
            {
                user.Password = newPassword;
                OnUpdated(user);
                return true;
            }
            return false;
        }

        public User GetUserByUserName(string userName)
        {
            // The version is keyed on the lower-cased name, so "Alice" and "alice" share one
            // version and one OnUpdated bump invalidates both. The key itself holds the name as
            // passed, so each casing is cached separately. A null userName throws on ToLower.
            var cacheKey = string.Format("GetUserByUserName::userName:{0}-version:{1}", userName, RealTimeCacheHelper.GetAreaVersion("userName", userName.ToLower()));
            var user = cacheService.Get<User>(cacheKey);
            if (user == null)
            {
                var sql = Sql.Builder.Where("UserName = @0", userName);
                user = CreateDAO().FirstOrDefault<User>(sql);
                // The lookup result is added whether or not a row was found.
                cacheService.Add(cacheKey, user, CachingExpirationType.RelativelyStable);
            }
            return user;
        }

        protected override void OnUpdated(User user)
        {
            base.OnUpdated(user);
            // Lower-cased to match the version key read in GetUserByUserName. Without this bump,
            // that method would keep serving the pre-update user.
            RealTimeCacheHelper.IncreaseAreaVersion("userName", user.UserName.ToLower());
        }

        public User GetUserByNickName(string nickName)
        {
            var sql = Sql.Builder.Where("NickName = @0", nickName);
            // Not cached. Returns the first matching row, or null when there is none.
            return CreateDAO().FirstOrDefault<User>(sql);
        }

        public User GetUserByEmail(string email)
        {
            var sql = Sql.Builder.Where("Email = @0", email);
            return CreateDAO().FirstOrDefault<User>(sql);
        }

        public User GetUserByMobile(string mobile)
        {
            var sql = Sql.Builder.Where("Mobile = @0", mobile);
            return CreateDAO().FirstOrDefault<User>(sql);
        }

        /// <summary> 获取所有用户 </summary>
        public PagingDataSet<User> GetUsers(int pageIndex, int pageSize)
        {
            // Arguments are passed to GetPagingEntities as pageSize then pageIndex. The query
            // excludes banned users and sorts by TrueName.
            return GetPagingEntities(pageSize, pageIndex, Sql.Builder.Select("*").From("Users").Where("IsBanned=@0", false).OrderBy("TrueName asc"));
        }

        public IEnumerable<User> GetUsersByPositionId(long positionId)
        {
            var sql = Sql.Builder.Where("PositionId = @0", positionId);
            // One page of int.MaxValue returns every matching user.
            return GetPagingEntities(int.MaxValue, 1, sql);
        }

        /// <summary> 根据生日查询用户 </summary>
        public IEnumerable<User> GetUsersByBirthday()
        {
            // datediff(d, anniversary, today) between -7 and 0: the anniversary this year falls from
            // today up to 7 days ahead. The "-365" test catches the same window when it falls early
            // next year, e.g. early January seen in late December; in leap years the offset can be
            // off by a day.
            var sql = Sql.Builder.Append(@"select * from Users where datediff(d,dateadd(yy,datediff(yy,birthday,getdate()),birthday),getdate()) between -7 and 0 or datediff(d,dateadd(yy,datediff(yy,birthday,getdate()),birthday),getdate()) - 365 between -7 and 0");
            return GetPagingEntities(int.MaxValue, 1, sql);
        }

        /// <summary>
        /// 获取最近3个月内加入的人员
        /// </summary>
        /// <param name="topNumber">人数</param>
        /// <param name="userId">排除的用户Id</param>
        /// <returns>按加入日期倒序的人员列表</returns>
        public IEnumerable<User> GetNewUsersOrderByUserCreateDateDesc(int topNumber, long userId)
        {
            // The cache key includes userId and topNumber, so each combination is cached
            // separately until it expires.
            return GetPagingEntities(topNumber, 1, CachingExpirationType.FrequentlyModifiedObjectCollection, () => { return string.Format("GetNewUsersOrderByUserCreateDateDesc::topNumber:{0}-userId:{1}", topNumber, userId); },
                () =>
                {
                    // Users who joined within three months of UTC now, newest first, excluding the
                    // given userId and user names matching '%_leaved'.
                    return Sql.Builder.Where("JoinDate > @0", DateTime.UtcNow.AddMonths(-3)).Where("UserName not like '%_leaved'")
                        .Where("UserId != @0", userId)
                      .OrderBy("JoinDate desc");
                });
        }

        /// <summary>获取最后修改的用户</summary>
        public User GetLastModifiedUser()
        {
            // Ordering is by DateCreated, so the user returned is the most recently created one.
            Sql sql = Sql.Builder.Select("UserId").From("Users").OrderBy("DateCreated desc");
            var dao = CreateDAO();
            try
            {
                // The shared connection is closed in finally even when First throws on an empty
                // Users table.
                dao.OpenSharedConnection();
                var userId = dao.FetchTopPrimaryKeys(1, "UserId", sql).Select(u => Convert.ToInt64(u)).First();
                return Get(userId);
            }
            finally
            {
                dao.CloseSharedConnection();
            }
        }
    }
}
