/*
 * Collects the member ids of a team. When asked, it also adds the members of each descendant
 * organization except the one for departed staff, then returns the ids with duplicates removed.
 */
namespace Brivivel.Core.Components.Users
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// 用户业务逻辑：团队成员中按组织树汇总的部分。
    /// </summary>
    public partial class UserService
    {
        /// <summary>
        /// 团队的成员Id（不含被封禁的用户）；isIncludeDescendant 为 true 且团队是组织时，含所有下级组织（离职员工组织除外）的成员。
        /// </summary>
        public IEnumerable<long> GetTeamMemberIds(long teamId, bool isIncludeDescendant)
        {
            var userIds = GetTeamMemberIds(teamId).ToList();
            if (isIncludeDescendant)
            {
                // This is looked up once before the loop, so the departed-staff organization is
                // skipped wherever it sits in the tree.
                var leavedId = organizationService.GetLeavedId();
                foreach (var organization in organizationService.GetChildOrganizations(teamId, false, true))
                {
                    if (organization.Id != leavedId)
                    {
                        userIds.AddRange(GetTeamMemberIds(organization.Id));
                    }
                }
            }
            // Distinct is needed because a user listed in more than one of these teams would
            // otherwise appear several times.
            return userIds.Distinct().ToList();
        }
    }
}
