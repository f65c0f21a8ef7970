/*
 * Lets a User answer whether it follows another user id, resolving FollowService from the
 * container on each call; a null user counts as not following.
 */
using Brivivel.Core.Components.Users;
using Brivivel.Environment;

namespace Brivivel.Core.Components.Following
{
    public static class UserExtensionByFollow
    {
        public static bool IsFollowed(this Brivivel.Core.Components.Users.User user, long toUserId)
        {
            if (user == null)
            {
                return false;
            }
            var followServcie = DIContainer.Resolve<Brivivel.Core.Components.Following.FollowService>();
            return followServcie.IsFollowed(user.UserId, toUserId);
        }
    }
}
