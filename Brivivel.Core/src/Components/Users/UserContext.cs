/*
 * Resolves the signed-in user and maps between user ids, user names and true names for the whole
 * process. Name lookups check static concurrent caches first. On a miss they fall back to
 * UserService or UserRepository and store only hits, so a missing user is looked up again on every
 * call. CurrentUser and GetUserByUserId skip the caches and go to the services each time.
 */
using System;
using Brivivel.Core.Security.Authentication;
using Brivivel.Core.Components.Users.Repositories;
using System.Collections.Concurrent;

namespace Brivivel.Core.Components.Users
{
    public class UserContext
    {
        public static readonly string COOKIE_ADMINUSER_TOKEN = "__AdminUserToken";

        /// <summary>
        /// These caches are static, so every request and thread shares them. This class only adds
        /// entries and never removes or refreshes them.
        /// </summary>
        private static ConcurrentDictionary<long, string> dictionaryOfUserIdToUserName = new ConcurrentDictionary<long, string>();

        private static ConcurrentDictionary<string, long> dictionaryOfUserNameToUserId = new ConcurrentDictionary<string, long>();

        private static ConcurrentDictionary<long, string> dictionaryOfUserIdToTrueName = new ConcurrentDictionary<long, string>();

        public static User CurrentUser
        {
            get
            {
                // Resolved per HTTP request, so each request sees its own authenticated user.
                var authenticationService = Brivivel.Environment.DIContainer.ResolvePerHttpRequest<IAuthenticationService>();
                var user = authenticationService.GetAuthenticatedUser();
                return user;
            }
        }

        public static string GetTrueNameByUserId(long userId)
        {
            // An unknown id returns an empty string, and nothing is cached for it.
            if (dictionaryOfUserIdToTrueName.ContainsKey(userId))
            {
                return dictionaryOfUserIdToTrueName[userId];
            }

            string result = string.Empty;

            var user = Brivivel.Environment.DIContainer.Resolve<UserService>().GetUser(userId);
            if (user != null)
            {
                result = user.TrueName;
                dictionaryOfUserIdToTrueName[userId] = result;
            }

            return result;
        }

        public static User GetUserByUserId(long userId)
        {
            var user = Brivivel.Environment.DIContainer.Resolve<UserService>().GetUser(userId);
            return user;
        }

        public static string GetUserNameByUserId(long userId)
        {
            if (dictionaryOfUserIdToUserName.ContainsKey(userId))
            {
                return dictionaryOfUserIdToUserName[userId];
            }
            string result = string.Empty;

            var user = Brivivel.Environment.DIContainer.Resolve<UserService>().GetUser(userId);
            if (user != null)
            {
                result = user.UserName;
                dictionaryOfUserIdToUserName[userId] = result;

                // The reverse entry is added only when absent, so an existing name-to-id mapping
                // is kept.
                if (!dictionaryOfUserNameToUserId.ContainsKey(result))
                {
                    dictionaryOfUserNameToUserId[result] = userId;
                }
            }

            return result;
        }

        public static long GetUserIdByUserName(string userName)
        {
            if (dictionaryOfUserNameToUserId.ContainsKey(userName))
            {
                return dictionaryOfUserNameToUserId[userName];
            }
            var user = Brivivel.Environment.DIContainer.Resolve<UserRepository>().GetUserByUserName(userName);
            // A missing user yields 0, which the check below keeps out of the cache. For example,
            // an unknown name returns 0 on every call.
            var userId = user != null ? user.UserId : 0;
            if (userId > 0)
            {
                dictionaryOfUserNameToUserId[userName] = userId;

                if (!dictionaryOfUserIdToUserName.ContainsKey(userId))
                {
                    dictionaryOfUserIdToUserName[userId] = userName;
                }
            }
            return userId;
        }
    }
}
