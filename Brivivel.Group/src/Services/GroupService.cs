/*
 * Coordinates group lifecycle and membership on top of the group repository, the user service's
 * team membership records and the request service. Creating, updating and deleting a group go
 * through the repository and then raise an event on EventBus. Membership changes go through
 * UserService, keyed by the group id and the Group tenant type id. Joining follows the group's
 * JoinMethod: Apply files a request to the group's managers, while Immediate adds the membership
 * at once. It also implements ITeamService and IDeleteDataService so that generic team and user
 * data code can reach groups, including removing or handing over a user's groups.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Requests;
using Brivivel.Core.Components.Teams;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Data;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.Paging;
using Brivivel.Events;
using Brivivel.Group.EventModules;
using Brivivel.Group.Extensions;
using Brivivel.Group.Models;
using Brivivel.Group.Repositories;
using Brivivel.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brivivel.Group.Services
{
    public class GroupService : ITeamService, IDeleteDataService
    {
        /// <summary>
        /// Dependencies are public settable properties, so they are set from outside after
        /// construction and must be in place before the methods that use them run.
        /// </summary>
        public IGroupRepository groupRepository { get; set; }
        public RequestService requestService { get; set; }
        public UserService userService { get; set; }
        public Core.Components.Tags.TagService tagService { get; set; }
        public Core.Components.Notices.NoticeService noticeService { get; set; }

        /// <summary>
        /// 创建组，默认只有创建者
        /// </summary>
        public long Create(GroupEntity group)
        {
            return Create(group, null);
        }

        /// <summary>
        /// 创建组，默认只有创建者
        /// </summary>
        public long Create(GroupEntity group, IEnumerable<long> memberIds)
        {
            // The id comes from IdGenerator before Insert, not from the database; the positive-id
            // check below decides between returning the id and returning 0.
            group.Id = IdGenerator.Next();
            groupRepository.Insert(group);

            if (group.Id > 0)
            {
                // The creator becomes team leader only after the insert; the given members join
                // after the creator.
                userService.SetTeamLeader(group.UserInCharge, group.Id, null, TenantTypeIds.Instance().Group());
                if (memberIds != null)
                {
                    AddMembers(group.Id, memberIds);
                }
                // The create event is raised last, after the leader and members are in place, so
                // handlers see the full membership.
                EventBus<GroupEntity>.Instance().OnAfter(group, new CommonEventArgs(EventOperationType.Instance().Create()));

                return group.Id;
            }

            // 0 signals that the group was not created.
            return 0;
        }

        public void Update(GroupEntity group)
        {
            // The update event follows the repository write; TakeoverUserData relies on this to
            // announce a change of owner.
            groupRepository.Update(group);
            EventBus<GroupEntity>.Instance().OnAfter(group, new CommonEventArgs(EventOperationType.Instance().Update()));
        }

        public bool Delete(long groupId)
        {
            // An unknown id reaches the overload below, which returns false for null.
            GroupEntity group = groupRepository.Get(groupId);
            return Delete(group);
        }

        public bool Delete(GroupEntity group)
        {
            if (group == null)
            {
                return false;
            }

            // Success requires a positive count from the repository; otherwise no memberships are
            // touched and no event is raised.
            if (groupRepository.Delete(group) > 0)
            {
                // Member ids are read before the memberships are deleted, because afterwards they
                // can no longer be collected for GroupDeleteEventArgs.
                var userIds = userService.GetTeamMemberIds(group.Id);
                userService.DeleteUserInTeamByTeamId(group.Id);
                EventBus<GroupEntity, GroupDeleteEventArgs>.Instance().OnAfter(group, new GroupDeleteEventArgs(userIds));

                return true;
            }

            return false;
        }

        #region 用户申请加入群组
        public bool JoinGroup(long userId, long groupId, string joinReason = "")
        {
            // Existing members get false before the group is loaded, so no request or duplicate
            // membership is created.
            if (userService.IsTeamMember(userId, groupId))
            {
                return false;
            }

            var group = Get(groupId);

            // A JoinMethod other than Apply or Immediate falls through to the final return false.
            if (group.JoinMethod == JoinMethod.Apply)
            {
                // Apply groups require a reason; an empty one rejects the attempt without creating
                // a request.
                if (string.IsNullOrEmpty(joinReason))
                {
                    return false;
                }

                // Every manager of the group becomes a recipient of the request, not only the user
                // in charge.
                var userInCharge = userService.GetTeamManagerIds(groupId);
                var request = new RequestEntity()
                {
                    UserSender = userId,
                    Status = RequestStatus.Unhandled,
                    Type = RequestType.Instance.ApplyJoinGroup(),
                    RelativeObjectId = groupId,
                    RelativeObjectName = group.Name,
                    Reason = joinReason,
                    DateCreated = DateTime.UtcNow
                };
                requestService.Create(request, userInCharge);

                EventBus<RequestEntity>.Instance().OnAfter(request, new CommonEventArgs(EventOperationType.Instance().ApplyJoinGroup()));

                return true;
            }
            else if (group.JoinMethod == JoinMethod.Immediate)
            {
                var userTeam = new UserInTeam
                {
                    IsLeader = false,
                    IsManager = false,
                    JoinDate = DateTime.UtcNow,
                    OwnerId = groupId,
                    TenantTypeId = TenantTypeIds.Instance().Group(),
                    UserId = userId
                };

                // The group's UserInCharge is passed along with the new membership, and the event
                // fires only if the add succeeded.
                if (userService.AddUserInTeam(userTeam, group.UserInCharge))
                {
                    // The membership is read back so the event carries the stored record rather
                    // than the local object.
                    userTeam = userService.GetUserInTeam(userId, groupId);
                    EventBus<UserInTeam>.Instance().OnAfter(userTeam, new CommonEventArgs(EventOperationType.Instance().JoinGroupImmediately()));

                    return true;
                }
            }

            return false;
        }
        #endregion

        #region 管理员操作
        /// <summary>
        /// 设置组管理员
        /// </summary>
        public bool AddManager(long userId, long groupId)
        {
            // The result of SetTeamManager is not checked, so this always returns true.
            userService.SetTeamManager(userId, groupId, true);
            return true;
        }
        #endregion

        #region 申请处理
        /// <summary>
        /// Accepting an application adds the applicant as a plain member, neither leader nor
        /// manager; this method does not change the request's status.
        /// </summary>
        public bool AllowApply(long applyUserId, long groupId)
        {
            var group = Get(groupId);

            var userTeam = new UserInTeam()
            {
                IsLeader = false,
                IsManager = false,
                JoinDate = DateTime.UtcNow,
                OwnerId = groupId,
                TenantTypeId = TenantTypeIds.Instance().Group(),
                UserId = applyUserId
            };
            bool isAdded = userService.AddUserInTeam(userTeam, group.UserInCharge);

            return isAdded;
        }

        /// <summary>
        /// 重要：由于现在是“允许/拒绝”来处理申请，而不是“确认申请，见用户申请由用户决策”，所以此行代码并没有实际意义
        /// </summary>
        public bool RefuseApply(long applyUserId, long groupId)
        {
            var group = Get(groupId);
            
            EventBus<GroupEntity, GroupApplyEventArgs>.Instance().OnAfter(group, new GroupApplyEventArgs(applyUserId, EventOperationType.Instance().RefuseApplyJoinGroup()));

            return true;
        }
        #endregion;

        #region 成员操作
        /// <summary>
        /// 删除成员
        /// </summary>
        public bool DeleteMember(long userId, long groupId)
        {
            // Read before deleting so the event still has the membership record.
            var userInTeam = userService.GetUserInTeam(userId, groupId);
            var isDeleted = userService.DeleteUserInTeam(userId, groupId);
            if (isDeleted)
            {
                EventBus<UserInTeam>.Instance().OnAfter(userInTeam, new CommonEventArgs(EventOperationType.Instance().DeleteGroupMember()));

                return true;
            }

            return false;
        }

        /// <summary>
        /// 成员主动退出组
        /// </summary>
        public bool QuitGroup(long userId, long groupId)
        {
            // As in DeleteMember, the record is read first; the two differ only in the event
            // operation type.
            var userInTeam = userService.GetUserInTeam(userId, groupId);
            var isQuitGroup = userService.DeleteUserInTeam(userId, groupId);
            if (isQuitGroup)
            {
                EventBus<UserInTeam>.Instance().OnAfter(userInTeam, new CommonEventArgs(EventOperationType.Instance().QuitGroup()));

                return true;
            }

            return false;
        }

        /// <summary>
        /// 批量添加成员（将所有与用户相关的申请，设置为已审核）
        /// </summary>
        public void AddMembers(long groupId, IEnumerable<long> userIds)
        {
            // Users already in the group are skipped, so calling this twice with the same ids adds
            // each user once.
            foreach (var userId in userIds)
            {
                if (!userService.IsTeamMember(userId, groupId))
                {
                    //设置申请为已处理
                    var requests = requestService.GetRequestsBySenderIds(senderIds: userIds, status: RequestStatus.Unhandled, requestType: RequestType.Instance.ApplyJoinGroup(), relativeObjectId: groupId);

                    // Each unhandled join request for this group that the query returns is set to
                    // Accept before the membership is added.
                    foreach (var request in requests)
                    {
                        requestService.ChangeStatus(request.Id, RequestStatus.Accept);
                    }

                    // The group is loaded for its UserInCharge, which AddUserInTeam takes as its
                    // second argument.
                    var group = Get(groupId);
                    userService.AddUserInTeam(new UserInTeam
                    {
                        IsLeader = false,
                        IsManager = false,
                        IsSpectator=false,
                        JoinDate = DateTime.UtcNow,
                        OwnerId = groupId,
                        TenantTypeId = TenantTypeIds.Instance().Group(),
                        UserId = userId
                    }, group.UserInCharge);

                    // Read back after the add so the event carries the stored membership.
                    var userInTeam = userService.GetUserInTeam(userId, groupId);
                    EventBus<UserInTeam>.Instance().OnAfter(userInTeam, new CommonEventArgs(EventOperationType.Instance().GroupMemberAddedByManager()));
                }
            }
        }
        #endregion;

        public GroupEntity Get(long groupId)
        {
            var group = groupRepository.Get(groupId);
            return group;
        }

        #region 查询列表接口
        public IEnumerable<GroupEntity> Gets(IEnumerable<long> groupIds)
        {
            return groupRepository.PopulateEntitiesByEntityIds(groupIds);
        }

        public IEnumerable<long> GetsGroupIds(long userId)
        {
            return groupRepository.GetsGroupIds(userId);
        }

        public PagingDataSet<GroupEntity> Gets(int pageSize, int pageIndex)
        {
            return groupRepository.Gets(pageSize, pageIndex);
        }

        public PagingDataSet<GroupEntity> Gets(long userInCharge, int pageSize, int pageIndex)
        {
            return groupRepository.Gets(userInCharge, pageSize, pageIndex);
        }

        /// <summary>
        /// 获取我的组(已参加)
        /// </summary>
        public IEnumerable<GroupEntity> GetUserJoinedGroups(long userId, bool inludeCreated)
        {
            //此处返回的是有可能是重复的Id（比如一个创建了没有参加）
            var userInTeams = userService.GetUserInTeams(userId, TenantTypeIds.Instance().Group());
            var groupIds = userInTeams.Select(n => n.OwnerId);

            // With no memberships an empty PagingDataSet is returned as the result instead of
            // querying the repository with no ids.
            if (groupIds == null || groupIds.Count() == 0)
            {
                return new PagingDataSet<GroupEntity>(new List<GroupEntity>());
            }

            return Gets(groupIds);
        }

        /// <summary>
        /// 获取/创建者审核的申请列表
        /// </summary>
        public PagingDataSet<RequestEntity> GetUnhandledRequests(long groupId, int pageSize, int pageIndex)
        {
            // Lists unhandled ApplyJoinGroup requests whose related object is this group.
            return requestService.GetReuqsts(RequestStatus.Unhandled, RequestType.Instance.ApplyJoinGroup(), null, groupId, pageIndex, pageSize);
        }

        /// <summary>
        /// 获取/平台管理员的GRID
        /// </summary>
        public PagingDataSet<GroupEntity> GetsForAdmin(string keyword, long? organizationId, int pageSize, int pageIndex)
        {
            return groupRepository.GetsForAdmin(keyword, organizationId, pageSize, pageIndex);
        }
        #endregion;

        public void DeleteUselessData()
        {
        }

        public void DeleteUserData(long userId)
        {
            // A page size of int.MaxValue with page 1 fetches every group the user is in charge of
            // in a single page.
            var groups = groupRepository.Gets(userId, int.MaxValue, 1);
            foreach (var group in groups)
            {
                // Delete removes the group, its memberships, and raises the delete event for each
                // group.
                Delete(group);
                userService.DeleteUserInTeamByTeamId(group.Id);
            }
        }

        public void TakeoverUserData(long fromUserId, long toUserId)
        {
            // Same single-page fetch of every group the old user is in charge of.
            var groups = groupRepository.Gets(fromUserId, int.MaxValue, 1);
            foreach (var group in groups)
            {
                // Ownership moves first, and Update raises the update event for the new owner.
                group.UserInCharge = toUserId;
                Update(group);

                // The old owner's membership is copied with Clone, given the new user id and
                // saved, so the new owner keeps that record's other fields.
                var userInteam = userService.GetUserInTeam(fromUserId, group.Id).Clone();
                userInteam.UserId = toUserId;
                userService.UpdateUserInTeam(userInteam);
            }

            // Runs once after the loop and removes the old user's memberships by user id.
            userService.DeleteUserInTeamByUserId(fromUserId);
        }


        /// <summary>
        /// Same Group tenant type id that every membership record created here carries.
        /// </summary>
        public string TenantTypeId
        {
            get { return TenantTypeIds.Instance().Group(); }
        }

        /// <summary>
        /// The explicit ITeamService implementation returns the GroupEntity from Get as a Team.
        /// </summary>
        Team ITeamService.Get(long teamId)
        {
            return Get(teamId);
        }

        public string HomeUrl(long teamId)
        {
            // Passing teamActivities, the default tab, yields a home URL with only the id.
            return SiteUrls.Instance().GroupHome(teamId, "teamActivities");
        }
    }
}
