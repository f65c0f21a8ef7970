/*
 * Adds two activity item keys as extension methods on ActivityItemKeys, each returning a fixed
 * string.
 */
using Brivivel.Core.Components.Activities;

namespace Brivivel.Microblog.Extensions
{
    public static class ActivityItemKeysExtensions
    {
        public static string CreateMicroblog(this ActivityItemKeys activityItemKeys)
        {
            return "CreateMicroblog";
        }

        public static string CreateNotice(this ActivityItemKeys activityItemKeys)
        {
            return "CreateNotice";
        }
    }
}
