/*
 * Extension methods on Authorizer that decide whether a user may create, delete or view a
 * microblog. Each method resolves its services from DIContainer on every call. It tests its rules
 * in a fixed order, returns true at the first one that passes and false when none do.
 * Administrator rights are checked last in every method.
 */
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Teams;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.Data;
using Brivivel.Environment;
using Brivivel.Microblog.Models;
using Brivivel.Microblog.Services;
using System.Collections.Generic;
using System.Linq;

namespace Brivivel.Microblog.Extensions
{
    public static class AuthorizerExtensions
    {
        public static bool Microblog_Create(this Authorizer authorizer, long ownerId = 0L, string tenantTypeId = null)
        {
            var currentUser = UserContext.CurrentUser;

            // Posting to a user tenant is open to anyone, and ownerId is not looked at in that
            // case.
            if (tenantTypeId == TenantTypeIds.Instance().User())
                return true;

            var userService = DIContainer.Resolve<UserService>();

            // For any other tenant type, including a null one, membership of the owner team grants
            // creation.
            if (userService.IsTeamMember(currentUser.UserId, ownerId))
                return true;

            if (tenantTypeId == TenantTypeIds.Instance().Organization())
            {
                var organizationService = DIContainer.Resolve<OrganizationService>();

                // The owner must be a parent or a child of the organization found for the current
                // user; organizations that are neither do not qualify here.
                var organization = organizationService.GetOrganizationByUserId(currentUser.UserId);
                var parentOrgranizations = organizationService.GetParentOrganizations(organization.Id);
                if (parentOrgranizations.Where(n => n.Id == ownerId).Count() > 0)
                    return true;

                var childOrganizations = organizationService.GetChildOrganizations(organization.Id);
                if (childOrganizations.Where(n => n.Id == ownerId).Count() > 0)
                    return true;
            }

            if (authorizer.IsAdministrator(currentUser.UserId))
                return true;

            return false;
        }

        public static bool Microblog_Delete(this Authorizer authorizer, long microblogId)
        {
            var currentUser = UserContext.CurrentUser;

            var microblog = DIContainer.Resolve<MicroblogService>().Get(microblogId);
            if (currentUser.UserId == microblog.UserId)
                return true;

            var userService = DIContainer.Resolve<UserService>();

            // For every tenant type other than user, managers of the owning team can delete,
            // besides the author.
            if (microblog.TenantTypeId != TenantTypeIds.Instance().User() && userService.IsTeamManager(currentUser.UserId, microblog.OwnerId))
                return true;

            if (microblog.TenantTypeId == TenantTypeIds.Instance().Organization())
            {
                var team = DIContainer.Resolve<OrganizationService>().Get(microblog.OwnerId);
                // Only for a public organization can a manager of any of its parent organizations
                // also delete; a non-public one gives no such right upward.
                if (team.IsPublic)
                {
                    var teams = DIContainer.Resolve<OrganizationService>().GetParentOrganizations(team.Id).ToList();
                    foreach (var teamItem in teams)
                    {
                        if (userService.IsTeamManager(currentUser.UserId, teamItem.Id))
                            return true;
                    }
                }
            }

            if (authorizer.IsAdministrator(currentUser.UserId))
                return true;

            return false;
        }

        public static bool Microblog_View(this Authorizer authorizer, long microblogId)
        {
            return Microblog_View(authorizer, microblogId, UserContext.CurrentUser.UserId);
        }

        public static bool Microblog_View(this Authorizer authorizer, long microblogId, long userId)
        {
            var microblog = DIContainer.Resolve<MicroblogService>().Get(microblogId);
            // The author always sees the post; the remaining rules differ by tenant type.
            if (microblog.UserId == userId)
                return true;

            if (microblog.TenantTypeId == TenantTypeIds.Instance().User())
            {
                // On a user tenant, only the AllUsers range opens the post to everyone; other
                // ranges fall through to the mention and administrator checks.
                if (microblog.Range == ShareRange.AllUsers)
                    return true;
            }
            else
            {
                // The team service is picked from all registered ITeamService instances by
                // matching TenantTypeId, so each team-like tenant type is looked up through its
                // own service.
                var teamService = DIContainer.Resolve<IEnumerable<ITeamService>>().FirstOrDefault(n => n.TenantTypeId == microblog.TenantTypeId);

                var team = teamService.Get(microblog.OwnerId);
                
                if (team != null)
                {
                    // A public team opens the post to all and a private one only to its members; a
                    // team that is not found grants nothing here.
                    if (team.IsPublic)
                        return true;

                    if (DIContainer.Resolve<UserService>().IsTeamMember(userId, team.Id))
                        return true;
                }
            }

            var atUserProcessor = DIContainer.Resolve<AtUserBodyProcessor>();
            
            // Being named in AtUser or NoticeUser grants access whatever the range or team
            // visibility.
            if (atUserProcessor.IsAtOrNoticeUser(userId, microblog.AtUser)
                || atUserProcessor.IsAtOrNoticeUser(userId, microblog.NoticeUser))
            {
                return true;
            }
            
            if (authorizer.IsAdministrator(userId))
                return true;

            return false;
        }
    }
}
