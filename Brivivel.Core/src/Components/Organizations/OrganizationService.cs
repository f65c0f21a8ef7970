/*
 * Reads the organization tree through OrganizationRepository and sets each new node's Depth and
 * Path from its parent. A user's membership is a UserInTeam row with the organization tenant type,
 * read as the first such row. Adding a user, moving a user and changing leaders all edit these
 * rows. Changes raise EventBus before and after events around the repository calls. Moving a user
 * also removes them as the old organization's person in charge and sets the ban flag to match
 * whether the target is the leaved organization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brivivel.Core.Components.Organizations.Repositories;
using Brivivel.Core.Components.Teams;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Users.Repositories;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.Paging;
using Brivivel.Events;
using Brivivel.Search;

namespace Brivivel.Core.Components.Organizations
{
    /// <summary>
    /// 组织业务逻辑：组织树的读取与维护，以及用户在组织中的归属（UserInTeam 中租户类型为组织的记录，每个用户一条）。
    /// </summary>
    public class OrganizationService : ITeamService
    {
        /// <summary>组织的租户类型，团队服务按它区分</summary>
        public string TenantTypeId
        {
            get { return TenantTypeIds.Instance().Organization(); }
        }

        /// <summary>
        /// Lets team code that only knows ITeamService get an Organization as its Team.
        /// </summary>
        Team ITeamService.Get(long teamId)
        {
            return Get(teamId);
        }

        /// <summary>
        /// The repositories are settable properties with default instances, so they can be swapped.
        /// This one has the concrete type, not an interface.
        /// </summary>
        public OrganizationRepository organizationRepository { get; set; } = new OrganizationRepository();

        public IUserInTeamRepository userInTeamRepository { get; set; } = new UserInTeamRepository();

        public IUserRepository userRepository { get; set; } = new UserRepository();

        #region 组织

        public Organization Get(long organizationId)
        {
            return organizationRepository.Get(organizationId);
        }

        public PagingDataSet<Organization> Gets(int pageSize, int pageIndex)
        {
            return organizationRepository.Gets(pageSize, pageIndex);
        }

        /// <summary>
        /// 按Id取组织，顺序同 ids，不存在的Id略去。
        /// </summary>
        public IEnumerable<Organization> Gets(IEnumerable<long> organizationIds)
        {
            return organizationRepository.PopulateEntitiesByEntityIds(organizationIds);
        }

        /// <summary>
        /// 全部组织（含离职员工组织），上级在下级之前。
        /// </summary>
        public IEnumerable<Organization> GetAllOrganization()
        {
            return organizationRepository.GetOrganizationTree();
        }

        /// <summary>
        /// 公司：组织树的根节点。
        /// </summary>
        public Organization GetCompany()
        {
            // Any non-leaved root qualifies, and if there are several, the lowest Id wins. Each
            // call goes through GetAllOrganization for the whole tree.
            return GetAllOrganization().Where(n => n.ParentId == 0 && !n.IsLeaved).OrderBy(n => n.Id).FirstOrDefault();
        }

        /// <summary>
        /// 公司的Id，没有公司时为 0。
        /// </summary>
        public long GetCompanyId()
        {
            var company = GetCompany();
            return company == null ? 0 : company.Id;
        }

        /// <summary>
        /// 存放离职员工的组织的Id，没有时为 0。
        /// </summary>
        public long GetLeavedId()
        {
            // The first leaved organization in tree order is taken, wherever it sits in the tree.
            var leaved = GetAllOrganization().FirstOrDefault(n => n.IsLeaved);
            return leaved == null ? 0 : leaved.Id;
        }

        /// <summary>
        /// 上级组织，公司在前，不含组织自身。
        /// </summary>
        public IEnumerable<Organization> GetParentOrganizations(Organization organization)
        {
            return organizationRepository.GetParentOrganizations(organization);
        }

        public IEnumerable<Organization> GetParentOrganizations(long organizationId)
        {
            return GetParentOrganizations(Get(organizationId));
        }

        /// <summary>
        /// 下级组织，不含组织自身。
        /// </summary>
        /// <param name="isDirectly">true 只取直属下级，false 取全部后代</param>
        /// <param name="includePrivateOrganization">是否包含非公开的组织</param>
        public IEnumerable<Organization> GetChildOrganizations(Organization organization, bool isDirectly = true, bool includePrivateOrganization = false, OrderBy? orderBy = null)
        {
            // The repository takes orderBy second, before the two flags.
            return organizationRepository.GetChildOrganizations(organization, orderBy, isDirectly, includePrivateOrganization);
        }

        public IEnumerable<Organization> GetChildOrganizations(long organizationId, bool isDirectly = true, bool includePrivateOrganization = false, OrderBy? orderBy = null)
        {
            return GetChildOrganizations(Get(organizationId), isDirectly, includePrivateOrganization, orderBy);
        }

        /// <summary>
        /// 由该用户负责的组织。
        /// </summary>
        public IEnumerable<Organization> GetOrganizationByUserInCharge(long userId)
        {
            // UserInCharge is nullable, so organizations without a person in charge never match.
            return GetAllOrganization().Where(n => n.UserInCharge == userId).ToList();
        }

        /// <summary>
        /// 移动端使用的组织数据：Id、名称和Logo地址。
        /// </summary>
        public IEnumerable<object> GetOrganizationData(IEnumerable<long> organizationIds)
        {
            // A null id list gives an empty list, not null.
            if (organizationIds == null)
            {
                return new List<object>();
            }
            // ToList builds the anonymous objects and their logo URLs right away, not on later
            // enumeration.
            return Gets(organizationIds).Select(n => (object)new
            {
                Id = n.Id,
                Name = n.Name,
                Icon = SiteUrls.Instance().OrganizationLogo(n.Logo, true)
            }).ToList();
        }

        /// <summary>
        /// 创建组织；同一上级下已有同名组织时不创建并返回 false。
        /// </summary>
        public bool CreateOrganization(Organization organization)
        {
            if (organization == null || string.IsNullOrWhiteSpace(organization.Name))
            {
                return false;
            }
            // Trimming before the duplicate check makes " Sales " clash with an existing "Sales".
            organization.Name = organization.Name.Trim();
            if (organization.ParentId > 0)
            {
                var parent = Get(organization.ParentId);
                if (parent == null)
                {
                    return false;
                }
                // Passing true for includePrivateOrganization checks private siblings too. The
                // name match is exact and case-sensitive.
                if (GetChildOrganizations(parent, true, true).Any(n => n.Name == organization.Name))
                {
                    return false;
                }
                organization.Depth = parent.Depth + 1;
                // Example: a parent with Id 5, Path "/1/" and Depth 1 gives Depth 2 and Path
                // "/1/5/". A null parent Path counts as "/".
                organization.Path = (parent.Path ?? "/") + parent.Id + "/";
            }
            else
            {
                // A ParentId of zero or less makes a root and overwrites whatever Depth and Path
                // the caller set.
                organization.Depth = 0;
                organization.Path = "/";
            }
            EventBus<Organization>.Instance().OnBefore(organization, new CommonEventArgs(EventOperationType.Instance().Create()));
            var id = organizationRepository.Insert(organization);
            // The after-create event only follows a positive id. On failure, the before event has
            // already been raised.
            if (id == null || Convert.ToInt64(id) <= 0)
            {
                return false;
            }
            EventBus<Organization>.Instance().OnAfter(organization, new CommonEventArgs(EventOperationType.Instance().Create()));
            return true;
        }

        /// <summary>
        /// 更新组织；负责人变化时，新负责人在本组织中的成员记录成为负责人，原负责人的不再是。
        /// </summary>
        public void UpdateOrgnization(Organization organization)
        {
            var old = Get(organization.Id);
            // With no stored organization, the old person in charge counts as null.
            long? oldInCharge = old == null ? null : old.UserInCharge;
            EventBus<Organization>.Instance().OnBefore(organization, new CommonEventArgs(EventOperationType.Instance().Update()));
            organizationRepository.Update(organization);
            // Example: changing UserInCharge from 3 to 8 clears the leader and manager flags on
            // user 3's membership here and sets those on user 8's. SetLeader skips a user with no
            // membership in this organization.
            if (oldInCharge != organization.UserInCharge)
            {
                if (oldInCharge.HasValue)
                {
                    SetLeader(oldInCharge.Value, organization.Id, false);
                }
                if (organization.UserInCharge.HasValue)
                {
                    SetLeader(organization.UserInCharge.Value, organization.Id, true);
                }
            }
            EventBus<Organization>.Instance().OnAfter(organization, new CommonEventArgs(EventOperationType.Instance().Update()));
        }

        /// <summary>
        /// 删除组织；公司、离职员工组织、有下级组织或有直属成员的组织不能删除，返回 false。
        /// </summary>
        public bool DeleteOrganization(long organizationId)
        {
            var organization = Get(organizationId);
            // Any root is refused, not only the company, and so is the leaved organization.
            if (organization == null || organization.ParentId == 0 || organization.IsLeaved)
            {
                return false;
            }
            // Checking direct children and direct members is enough, since any deeper organization
            // or member sits under a direct child. Private children count too.
            if (GetChildOrganizations(organization, true, true).Any() || organizationRepository.GetMemberUserIds(organizationId).Any())
            {
                return false;
            }
            EventBus<Organization>.Instance().OnBefore(organization, new CommonEventArgs(EventOperationType.Instance().Delete()));
            // A delete count of zero or less returns false without the after-delete event.
            if (organizationRepository.Delete(organization) <= 0)
            {
                return false;
            }
            EventBus<Organization>.Instance().OnAfter(organization, new CommonEventArgs(EventOperationType.Instance().Delete()));
            return true;
        }

        #endregion

        #region 用户与组织

        /// <summary>
        /// 用户所属的组织，没有时为 null。
        /// </summary>
        public Organization GetOrganizationByUserId(long userId)
        {
            var userInOrganization = GetUserInOrganization(userId);
            return userInOrganization == null ? null : Get(userInOrganization.OwnerId);
        }

        /// <summary>
        /// 用户所属组织的名称，没有时为空字符串。
        /// </summary>
        public string GetOrganizationNameByUserId(long userId)
        {
            var organization = GetOrganizationByUserId(userId);
            return organization == null ? string.Empty : organization.Name;
        }

        /// <summary>
        /// 组织直属成员（含被封禁的用户）的一页。
        /// </summary>
        public PagingDataSet<User> GetPagingUsers(long organizationId, int pageSize, int pageIndex)
        {
            // A page index below 1 is treated as page 1.
            if (pageIndex < 1)
            {
                pageIndex = 1;
            }
            // All member ids are loaded and the page is cut in memory: page size 20 with page 3
            // skips 40 ids and takes the next 20. TotalRecords counts all of them.
            var userIds = organizationRepository.GetMemberUserIds(organizationId).ToList();
            var pageIds = userIds.Skip(pageSize * (pageIndex - 1)).Take(pageSize);
            return new PagingDataSet<User>(userRepository.PopulateEntitiesByEntityIds(pageIds))
            {
                PageIndex = pageIndex,
                PageSize = pageSize,
                TotalRecords = userIds.Count
            };
        }

        /// <summary>
        /// 把用户放进组织；用户已属于别的组织时改为调动。
        /// </summary>
        public bool AddUserToOrganization(long userId, long organizationId)
        {
            // A user who already has a membership is moved instead, and MoveUser returns false if
            // that is the same organization.
            if (GetUserInOrganization(userId) != null)
            {
                return MoveUser(userId, organizationId);
            }
            if (Get(organizationId) == null)
            {
                return false;
            }
            var userInTeam = new UserInTeam
            {
                UserId = userId,
                OwnerId = organizationId,
                TenantTypeId = TenantTypeIds.Instance().Organization(),
                JoinDate = DateTime.UtcNow
            };
            var id = userInTeamRepository.Insert(userInTeam);
            if (id == null || Convert.ToInt64(id) <= 0)
            {
                return false;
            }
            // Only the after-create event is raised, and only after a positive id.
            EventBus<UserInTeam>.Instance().OnAfter(userInTeam, new CommonEventArgs(EventOperationType.Instance().Create()));
            return true;
        }

        /// <summary>
        /// 把用户调到另一组织：不再是原组织的负责人或管理员；调入离职员工组织的用户被封禁，从离职员工组织调出的解除封禁。
        /// </summary>
        public bool MoveUser(long userId, long newOrganizationId)
        {
            var newOrganization = Get(newOrganizationId);
            var user = userRepository.Get(userId);
            if (newOrganization == null || user == null)
            {
                return false;
            }
            var userInOrganization = GetUserInOrganization(userId);
            if (userInOrganization == null)
            {
                // This method and AddUserToOrganization do not loop: AddUserToOrganization calls
                // back only when a membership exists, and this branch runs only when none does.
                return AddUserToOrganization(userId, newOrganizationId);
            }
            // Moving into the current organization changes nothing and returns false.
            if (userInOrganization.OwnerId == newOrganizationId)
            {
                return false;
            }
            var oldOrganization = Get(userInOrganization.OwnerId);
            if (oldOrganization != null && oldOrganization.UserInCharge == userId)
            {
                // Edits a copy, not the instance that Get returned.
                oldOrganization = oldOrganization.Clone();
                oldOrganization.UserInCharge = null;
                organizationRepository.Update(oldOrganization);
                EventBus<Organization>.Instance().OnAfter(oldOrganization, new CommonEventArgs(EventOperationType.Instance().Update()));
            }

            // The row is removed and a new one added, since the repository's cache of a membership
            // is keyed by user and team.
            userInTeamRepository.Delete(userId, userInOrganization.OwnerId);
            // The new row sets neither IsLeader nor IsManager, so the leader and manager flags of
            // the old row are not carried over.
            var moved = new UserInTeam
            {
                UserId = userId,
                OwnerId = newOrganizationId,
                TenantTypeId = TenantTypeIds.Instance().Organization(),
                JoinDate = DateTime.UtcNow
            };
            userInTeamRepository.Insert(moved);
            EventBus<UserInTeam>.Instance().OnAfter(moved, new CommonEventArgs(EventOperationType.Instance().Update()));

            // The ban follows the target: moving into the leaved organization bans the user, and
            // any move to another organization clears the ban, whatever set it.
            bool banned = newOrganization.IsLeaved;
            if (user.IsBanned != banned)
            {
                user.IsBanned = banned;
                userRepository.Update(user);
            }
            // The user event is raised even when the ban flag did not change and no update was
            // written.
            EventBus<User>.Instance().OnAfter(user, new CommonEventArgs(EventOperationType.Instance().Update()));
            return true;
        }

        private UserInTeam GetUserInOrganization(long userId)
        {
            // Takes the first row of a one-item page, so if a user had several organization rows,
            // only that one is seen.
            return userInTeamRepository.GetUserInTeams(userId, TenantTypeIds.Instance().Organization(), true, 1, 1).FirstOrDefault();
        }

        private void SetLeader(long userId, long organizationId, bool isLeader)
        {
            var userInTeam = userInTeamRepository.GetUserInTeam(userId, organizationId);
            if (userInTeam == null)
            {
                return;
            }
            // IsLeader and IsManager are always set together, on a copy of the fetched row.
            userInTeam = userInTeam.Clone();
            userInTeam.IsLeader = isLeader;
            userInTeam.IsManager = isLeader;
            userInTeamRepository.Update(userInTeam);
        }

        #endregion
    }
}
