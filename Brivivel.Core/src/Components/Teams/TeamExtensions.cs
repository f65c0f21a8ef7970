/*
 * Adds per-team lookups that resolve a service from DIContainer on every call and query it by the
 * team's id. Member count, child organizations, owner-data counters, membership, leadership and
 * the team knowledge base each go to the matching service. No method here caches a result.
 */
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Points;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;
using Brivivel.Environment;
using System;
using System.Linq;

namespace Brivivel.Core.Components.Teams
{
    public static class TeamExtensions
    {
        public static int GetMemberCount(this Team team)
        {
            UserService userService = DIContainer.Resolve<UserService>();
            // Only organizations are counted, under the organization tenant type; any other kind
            // of team gets 0 without a query.
            if (team is Organization)
            {
                return userService.GetTeamMemberCount(team.Id, TenantTypeIds.Instance().Organization());
            }

            return 0;
        }

        public static bool HasChildren(this Team team)
        {
            OrganizationService orgService = DIContainer.Resolve<OrganizationService>();
            var children = orgService.GetChildOrganizations(team.Id, true, false);
            // A null result and an empty sequence both mean no children; Count() enumerates the
            // whole sequence to decide.
            return children != null && children.Count() > 0;
        }

        public static long GetMicroblogCount(this Team team)
        {
            Brivivel.Core.Components.OwnerDatas.OwnerDataService ownerDataService = Brivivel.Environment.DIContainer.Resolve<Brivivel.Core.Components.OwnerDatas.OwnerDataService>();
            // This reads the counter stored under the literal key MicroblogCount for this team id
            // and tenant type, while the other counters take their keys from OwnerDataKeys.
            return ownerDataService.GetLong(team.Id, team.TenantTypeId, "MicroblogCount");
        }

        public static long GetExperiencePoints(this Team team)
        {
            Brivivel.Core.Components.OwnerDatas.OwnerDataService ownerDataService = Brivivel.Environment.DIContainer.Resolve<Brivivel.Core.Components.OwnerDatas.OwnerDataService>();
            return ownerDataService.GetLong(team.Id, team.TenantTypeId, Brivivel.Core.Components.OwnerDatas.OwnerDataKeys.Instance().ExperiencePoints());
        }

        public static long GetKnowledgeCount(this Team team)
        {
            Brivivel.Core.Components.OwnerDatas.OwnerDataService ownerDataService = Brivivel.Environment.DIContainer.Resolve<Brivivel.Core.Components.OwnerDatas.OwnerDataService>();
            return ownerDataService.GetLong(team.Id, team.TenantTypeId, Brivivel.Core.Components.OwnerDatas.OwnerDataKeys.Instance().KnowledgeCount());
        }

        public static bool IsJoined(this Team team, long userId)
        {
            UserService userService = DIContainer.Resolve<UserService>();
            // The user id is passed first, then the team id.
            return userService.IsTeamMember(userId, team.Id);
        }

        public static bool IsLeader(this Team team, long userId)
        {
            UserService userService = DIContainer.Resolve<UserService>();
            return userService.IsTeamLeader(userId, team.Id);
        }

        public static Brivivel.Core.Components.KnowledgeManagement.Models.KnowledgeBase GetKB(this Team team, string tenantTypeId)
        {
            var kService = Brivivel.Environment.DIContainer.Resolve<KnowledgeManagement.KnowledgeService>();
            // The tenant type comes from the caller, not from team.TenantTypeId.
            return kService.GetTeamKB(team.Id, tenantTypeId);
        }
    }
}
