/*
 * Provides Web API endpoints for the current user's teams, organizations and discussions.
 * WebApiUserAuthorize is applied to the whole class, so every action reads UserContext.CurrentUser
 * directly. Membership is stored as UserInTeam records keyed by user, owner id and tenant type,
 * and discussions are one such tenant type. Most actions first check IsTeamMember or IsTeamLeader,
 * then call userService, discussionService or messageService. Creating a discussion also creates a
 * MessageSession. When the last member quits, both the discussion and its session are deleted.
 * When the leader quits, leadership passes to a remaining member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Brivivel.Core.Security.Authorize;
using System.Web.Http;
using Brivivel.Core.Mvc;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.ViewModels;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Messaging;
using Brivivel.Core.Components.Discussions;
using Brivivel.Core;

namespace Brivivel.OpenApi.Controllers
{
    [WebApiUserAuthorize]
    public class TeamController : ApiController
    {
        public UserService userService { get; set; }
        public MessageService messageService { get; set; }
        public TenantTypeService tenantTypeService { get; set; }
        public DiscussionService discussionService { get; set; }
        public OrganizationService organizationService { get; set; }

        [HttpGet]
        [Route("api/Team/GetUserTeams")]
        public OpenApiResult GetUserTeams()
        {
            long currUserId = UserContext.CurrentUser.UserId;
            // The result maps each tenant type id to the list of that type's teams the user
            // belongs to.
            Dictionary<string, IEnumerable<object>> teams = new Dictionary<string, IEnumerable<object>>();
            var userIntems = userService.GetUserInTeams(currUserId);
            // GroupBy yields each tenant type id once, so the Add below never hits a duplicate
            // key.
            var groupItems = userIntems.GroupBy(n => n.TenantTypeId);
            foreach(var item in groupItems)
            {
                List<Object> tlist = new List<Object>();
                foreach(var groupItem in item)
                {
                    // The name and logo are fetched separately for every membership row, which
                    // means two service calls per team.
                    string tenantName = tenantTypeService.GetTenantName(groupItem.TenantTypeId, groupItem.OwnerId);
                    string tenantLogo = tenantTypeService.GetTenantLogo(groupItem.TenantTypeId, groupItem.OwnerId);
                    string displayName = null;
                    // Only discussions get a DisplayName built from member names. For every other
                    // team type it stays null.
                    if (groupItem.TenantTypeId == TenantTypeIds.Instance().Discussion())
                    {
                        displayName = GetDiscussionDisplayName(groupItem.OwnerId);
                    }
                    var teamModel = new { TeamId = groupItem.OwnerId, TeamType = groupItem.TenantTypeId, TeamName = tenantName, Logo = tenantLogo, DisplayName = displayName };
                    tlist.Add(teamModel);
                }
                teams.Add(item.Key, tlist);
            }

            return new OpenApiResult(true, "操作成功", teams);
        }

        [HttpGet]
        [Route("api/Team/GetOrganization")]
        public OpenApiResult GetOrganization(long organizationId)
        {
            Organization organization = this.organizationService.Get(organizationId);
            // An unknown organization id returns a failure with no data.
            if (organization == null)
            {
                return new OpenApiResult(false, "操作失败", null);
            }

            var result = new { Id = organization.Id, Name = organization.Name, Logo = SiteUrls.Instance().OrganizationLogo(organization.Logo, true)};

            return new OpenApiResult(true, "操作成功", result);
        }

        [HttpGet]
        [Route("api/Team/GetDiscussion")]
        public OpenApiResult GetDiscussion(long discussionId)
        {
            // Membership is checked before the discussion is loaded, so non-members get no
            // details.
            if (!userService.IsTeamMember(UserContext.CurrentUser.UserId, discussionId))
            {
                return new OpenApiResult(false, "无权操作", null);
            }

            Discussion discussion = discussionService.Get(discussionId);

            return new OpenApiResult(true, "操作成功", new DiscussionVM(discussion));
        }

        [HttpPost]
        [Route("api/Team/CreateDiscussion")]
        public OpenApiResult CreateDiscussion(string userIds)
        {
            // A null input is treated as empty, and empty entries are dropped. For example,
            // "3,,7," becomes ["3","7"]. A non-numeric entry makes Convert.ToInt64 throw in the
            // Create call below.
            string[] userIdArr = (userIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (!userIdArr.Any())
            {
                return new OpenApiResult(false, "成员列表不能为空", null);
            }

            long creatUserId = UserContext.CurrentUser.UserId;
            Discussion discussion = discussionService.Create(creatUserId, userIdArr.Select(u => Convert.ToInt64(u)));
            // The new session belongs to the creator, is owned by the new discussion, and starts
            // with LastMessageId 0 and the current UTC time.
            MessageSession session = new MessageSession
            {
                UserId = creatUserId,
                OwnerId = discussion.Id,
                OwnerType = TenantTypeIds.Instance().Discussion(),
                LastMessageId = 0,
                LastMessageDate = DateTime.UtcNow
            };
            messageService.CreateSession(session);

            return new OpenApiResult(true, "操作成功", new DiscussionVM(discussion));
        }

        [HttpPost]
        [Route("api/Team/RenameDiscussion")]
        public OpenApiResult RenameDiscussion(long discussionId, string name)
        {
            // The caller must be a member, and then the discussion must exist. Only after both
            // checks is the rename applied, and the name itself is not checked here.
            if (!userService.IsTeamMember(UserContext.CurrentUser.UserId, discussionId))
            {
                return new OpenApiResult(false, "无权操作", null);
            }

            Discussion discussion = discussionService.Get(discussionId);
            if (discussion == null)
            {
                return new OpenApiResult(false, "操作失败", null);
            }

            discussionService.Rename(discussionId, name);

            return new OpenApiResult(true, "操作成功", null);
        }

        [Route("api/Team/JoinDiscussion")]
        [HttpPost]
        public OpenApiResult JoinDiscussion(long discussionId, long userId)
        {
            // Any member may add another user. Adding someone who is already a member changes
            // nothing but still reports success.
            if (!userService.IsTeamMember(UserContext.CurrentUser.UserId, discussionId))
            {
                return new OpenApiResult(false, "无权操作", null);
            }

            if (!userService.IsTeamMember(userId, discussionId))
            {
                UserInTeam userInTeam = new UserInTeam
                {
                    UserId = userId,
                    OwnerId = discussionId,
                    TenantTypeId = TenantTypeIds.Instance().Discussion(),
                    JoinDate = DateTime.UtcNow
                };

                userService.AddUserInTeam(userInTeam);
            }

            return new OpenApiResult(true, "操作成功", null);
        }

        [Route("api/Team/QuitDiscussion")]
        [HttpPost]
        public OpenApiResult QuitDiscussion(long discussionId, long userId)
        {
            long currUserId = UserContext.CurrentUser.UserId;
            // Only the leader may remove a member, and the leader cannot remove itself through
            // this overload.
            if (!userService.IsTeamLeader(currUserId, discussionId))
            {
                return new OpenApiResult(false, "无权操作", null);
            }

            if (currUserId == userId)
            {
                return new OpenApiResult(false, "无权操作", null);
            }

            // The result of the delete is not checked, so removing a user who is not in the
            // discussion still reports success.
            userService.DeleteUserInTeam(userId, discussionId);

            return new OpenApiResult(true, "操作成功", null);
        }

        /// <summary>
        /// This overload shares its route with the two-parameter version and removes the caller
        /// instead of a given user.
        /// </summary>
        [Route("api/Team/QuitDiscussion")]
        [HttpPost]
        public OpenApiResult QuitDiscussion(long discussionId)
        {
            long currUserId = UserContext.CurrentUser.UserId;
            // Leader status and the session are read before the caller's membership row is
            // deleted, because both are used after the deletion.
            bool isLeader = userService.IsTeamLeader(currUserId, discussionId);
            MessageSession session = messageService.GetSession(discussionId, TenantTypeIds.Instance().Discussion());
            userService.DeleteUserInTeam(currUserId, discussionId);
            // The remaining member ids are read after the caller's removal. An empty result means
            // nobody is left, so the discussion and its session are deleted.
            IEnumerable<long> memberIds = userService.GetTeamMemberIds(discussionId, null, true);
            if (!memberIds.Any())
            {
                discussionService.Delete(discussionId);
                messageService.DeleteSession(session.Id);
            }
            else if (isLeader)
            {
                // Leadership goes to the first id returned, and that member's UserInTeam row is
                // updated.
                long newLeaderId = memberIds.First();
                var userInteam = userService.GetUserInTeam(newLeaderId, discussionId);
                userInteam.IsLeader = true;
                userService.UpdateUserInTeam(userInteam);
            }

            return new OpenApiResult(true, "操作成功", null);
        }

        [HttpGet]
        [Route("api/Team/GetDiscussionMembers")]
        public OpenApiResult GetDiscussionMembers(long discussionId)
        {
            long currUserId = UserContext.CurrentUser.UserId;
            if (!userService.IsTeamMember(currUserId, discussionId))
            {
                return new OpenApiResult(false, "无权操作", null);
            }

            List<User> users = new List<User>();
            // The leader, when found, is placed at the front of the list, and the other members
            // follow. A null leader or a null member list is skipped.
            User leader = userService.GetTeamLeader(discussionId);
            if (leader != null)
            {
                users.Add(leader);
            }
            IEnumerable<User> members = userService.GetTeamMembers(discussionId, false, null);
            if (members != null)
            {
                users.AddRange(members);
            }

            IEnumerable<UserDisplayVM> userVMs = users.Select(n => new UserDisplayVM(n));

            return new OpenApiResult(true, "操作成功", userVMs);
        }

        /// <summary>
        /// Joins the TrueName values returned by GetTeamMembers with "、" and appends "等" when more
        /// than three names come back. For example, four names A to D give "A、B、C、D等", while three
        /// give "A、B、C".
        /// </summary>
        private string GetDiscussionDisplayName(long discussionId)
        {
            string displayName = string.Empty;
            IEnumerable<User> names = this.userService.GetTeamMembers(discussionId, true, 4);
            displayName = string.Join("、", names.Select(n => n.TrueName));
            if (names.Count() > 3)
            {
                displayName += "等";
            }

            return displayName;
        }
    }
}
