/*
 * Extends ActivityItemKeys with a CreateVote key whose value is the fixed string "CreateVote".
 */
using Brivivel.Core.Components.Activities;
using Brivivel.Core.Components.Users;


namespace Brivivel.Vote.Extensions
{
    public static class ActivityItemKeysExtensions
    {
        public static string CreateVote(this ActivityItemKeys activityItemKeys)
        {
            return "CreateVote";
        }
    }
}
