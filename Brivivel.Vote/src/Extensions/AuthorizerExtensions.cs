/*
 * Decides whether the current user may view a vote, see its results, cast in it or delete it.
 * Vote_View is the base check: the result and cast checks call it first and fail whenever it
 * fails, while Vote_Delete applies its own rules. Every method reads the user from
 * UserContext.CurrentUser and resolves services from DIContainer on each call. The id overloads
 * first load the vote through VoteService.Get.
 */
using Brivivel.Core.Security.Authorize;
using Brivivel.Environment;
using Brivivel.Vote.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Organizations;
using Brivivel.Vote.Services;

namespace Brivivel.Vote.Extensions
{
    public static class AuthorizerExtensions
    {
        public static bool Vote_View(this Authorizer authorizer, VoteEntity vote)
        {
            var userService = DIContainer.Resolve<UserService>();
            var organizationService = DIContainer.Resolve<Core.Components.Organizations.OrganizationService>();
            // The creator can always view, before any visibility rule is read.
            User user = UserContext.CurrentUser;
            if (vote.UserId == user.UserId)
                return true;

            // With no explicit visibility list, the tenant type decides who may view. Votes owned
            // by a user are open to everyone. Other tenant types are limited to members of the
            // owning team, and organizations also admit members of their child organizations.
            if (vote.VoteVisible == null)
            {
                if (vote.TenantTypeId == TenantTypeIds.Instance().User())
                    return true;

                if (vote.TenantTypeId != TenantTypeIds.Instance().Organization())
                {
                    if (userService.IsTeamMember(user.UserId, vote.OwnerId))
                        return true;
                }
                else
                {
                    // Example: a vote owned by organization 10 with children 11 and 12 admits a
                    // member of 10, 11 or 12. Only the children that GetChildOrganizations returns
                    // for the owner are checked.
                    var teamIds = new List<long>();
                    teamIds.Add(vote.OwnerId);
                    teamIds.AddRange(organizationService.GetChildOrganizations(vote.OwnerId)
                                                            .Select(n => n.Id).ToList());
                    foreach (var teamId in teamIds)
                    {
                        if (userService.IsTeamMember(user.UserId, teamId))
                            return true;
                    }
                }
            }

            // A set VoteVisible replaces the tenant rules, since the block above runs only when it
            // is null. The text is parsed like a mention body: the first out list holds user ids
            // allowed directly, and the second holds team ids.
            if (vote.VoteVisible!=null)
            {
                var bodyProcessor = DIContainer.Resolve<Core.Data.AtUserBodyProcessor>();
                var targetIds = new List<long>();
                var parentTargetIds = new List<long>();
                var teamIds = new List<long>();
                bodyProcessor.GetAtOrNoticeIds(vote.VoteVisible, out parentTargetIds, out targetIds);
                if (parentTargetIds.Contains(user.UserId))
                    return true;
                // Direct membership is tried for every target before any child organization is
                // checked. Child ids are gathered along the way and tested in the next loop.
                foreach (var targetId in targetIds)
                {
                    if (userService.IsTeamMember(user.UserId, targetId))
                        return true;
                    teamIds.AddRange(organizationService.GetChildOrganizations(targetId)
                                                            .Select(n => n.Id).ToList());
                }

                foreach (var teamId in teamIds)
                {
                    if (userService.IsTeamMember(user.UserId, teamId))
                        return true;
                }
            }

            // Reached when no rule matched, including a null VoteVisible with no team match.
            return false;
        }

        /// <summary>
        /// Results require view rights first. The creator always sees results, and others only when
        /// ResultVisible is Voters and they are among the vote's voter ids. Any other ResultVisible
        /// value hides results from non-creators.
        /// </summary>
        public static bool VoteResult_View(this Authorizer authorizer, VoteEntity vote)
        {
            User user = UserContext.CurrentUser;
            var voteService = DIContainer.Resolve<VoteService>();

            if (!authorizer.Vote_View(vote))
                return false;

            if (vote.UserId == user.UserId)
                return true;
            
            else if (vote.ResultVisible == ResultVisible.Voters
                    && voteService.GetVorterIds(vote.Id).Contains( user.UserId))
                return true;
            
            else
                return false;
        }

        /// <summary>
        /// Same rules as the entity overload, applied after loading the vote by id.
        /// </summary>
        public static bool VoteResult_View(this Authorizer authorizer, long voteId)
        {
            User user = UserContext.CurrentUser;
            var voteService = DIContainer.Resolve<VoteService>();           
            VoteEntity vote = voteService.Get(voteId);


            if (!authorizer.Vote_View(vote))
                return false;

            if (vote.UserId == user.UserId)
                return true;

            else if (vote.ResultVisible == ResultVisible.Voters
                    && voteService.GetVorterIds(vote.Id).Contains(user.UserId))
                return true;

            else
                return false;
        }

        /// <summary>
        /// Casting needs view rights, no earlier vote by this user, and an expiry time now or later
        /// in UTC. For example, a vote that expired one second ago refuses even a first-time voter.
        /// </summary>
        public static bool Vote_Cast(this Authorizer authorizer, long voteId)
        {
            User user = UserContext.CurrentUser;
            var voteService = DIContainer.Resolve<VoteService>();
            VoteEntity vote = voteService.Get(voteId);


            if (!authorizer.Vote_View(vote))
                return false;

            else if (!voteService.GetVorterIds(vote.Id).Contains(user.UserId) && vote.DateExpired >= DateTime.UtcNow)
                return true;

            else
                return false;
        }

        /// <summary>
        /// Checks view rights and that the user is not already among the voters.
        /// </summary>
        public static bool Vote_Cast(this Authorizer authorizer, VoteEntity vote)
        {
            User user = UserContext.CurrentUser;
            var voteService = DIContainer.Resolve<VoteService>();

            if (!authorizer.Vote_View(vote))
                return false;

            else if (!voteService.GetVorterIds(vote.Id).Contains(user.UserId))
                return true;

            else
                return false;
        }

        /// <summary>
        /// Deletion does not call Vote_View. It is granted to the creator, to a manager of the
        /// owning team for non-user tenants, to a manager of the owning organization or a parent of
        /// it for organization votes, and to administrators.
        /// </summary>
        public static bool Vote_Delete(this Authorizer authorizer, long voteId)
        {
            User user = UserContext.CurrentUser;
            var voteService = DIContainer.Resolve<VoteService>();
            var userService = DIContainer.Resolve<UserService>();
            VoteEntity vote = voteService.Get(voteId);


            if (vote.UserId == user.UserId)
                return true;

            // User-owned votes skip the manager checks, so only the creator or an administrator
            // can delete them.
            if (vote.TenantTypeId != TenantTypeIds.Instance().User())
            {
                if (userService.IsTeamManager(user.UserId, vote.OwnerId))
                    return true;

                else if (vote.TenantTypeId == TenantTypeIds.Instance().Organization() && authorizer.IsOrganizationOrParentOrganizationManager(vote.OwnerId))
                    return true;
            }
           
            if (authorizer.IsAdministrator(user.UserId))
                return true;

            return false;
        }
    }
}
