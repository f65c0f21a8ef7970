/*
 * Declares user storage beyond the generic repository: creation returning a User, a password reset
 * reporting a bool, single-user lookups by name, email or mobile, and listings.
 */
using System.Collections.Generic;
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Users.Repositories
{
    public interface IUserRepository : IRepository<User>
    {
        User Create(User user);

        bool ResetPassword(User user, string newPassword);

        User GetUserByUserName(string userName);

        User GetUserByNickName(string nickName);

        User GetUserByEmail(string email);

        User GetUserByMobile(string extNumber);

        /// <summary>
        /// Takes pageIndex before pageSize, the reverse of the other paged members here.
        /// </summary>
        PagingDataSet<User> GetUsers(int pageIndex, int pageSize);

        IEnumerable<User> GetUsersByPositionId(long positionId);

        IEnumerable<User> GetNewUsersOrderByUserCreateDateDesc(int topNumber, long userId);

        IEnumerable<User> GetUsersByBirthday();

        User GetLastModifiedUser();
    }
}
