/*
 * Manages discussion groups through the repository and user service. Create inserts a Discussion
 * with a generated ID and then records its leader and member rows under that ID. Rename saves the
 * new name and then sends a rename notice for the discussion's message session through the
 * communication client. Delete removes the group row before its membership rows. The explicit
 * ITeamService.Get returns the same entity as a Team. The repository, user service and message
 * service come from public properties and must be set before any method runs.
 */
using System;
using System.Collections.Generic;
using Brivivel.Core.Data;
using Brivivel.Core.Components.Teams;
using Brivivel.Core.Components.Users;
using Brivivel.Utilities;
using Brivivel.Core.Components.Discussions.Repositories;
using Brivivel.Core.Components.Messaging;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.Communication;

namespace Brivivel.Core.Components.Discussions
{
    /// <summary>
    /// 讨论组服务类。
    /// </summary>
    public class DiscussionService : ITeamService,IDeleteDataService
    {
        /// <summary>
        /// 获取或设置用户服务对象。
        /// </summary>
        public Components.Users.UserService userService { get; set; }


        /// <summary>
        /// 获取或设置消息服务对象。
        /// </summary>
        public MessageService messageService { get; set; }

        /// <summary>
        /// 获取或设置讨论组仓储对象。
        /// </summary>
        public IDiscussionRepository discussionRepository { get; set; }

        /// <summary>
        /// 创建新的讨论组。
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="userIds"></param>
        /// <returns></returns>
        public Discussion Create(long userId, IEnumerable<long> userIds)
        {
            // The ID is made here, not by the database, because the Discussion table key is
            // declared with autoIncrement false; the same ID becomes OwnerId of every membership
            // below.
            var discussion = new Discussion
            {
                Id = IdGenerator.Next()
            };

            // The group row is stored before any membership row that refers to its ID.
            this.discussionRepository.Insert(discussion);

            // The creator becomes the leader; the member rows built below do not set IsLeader.
            UserInTeam leader = new UserInTeam
            {
                UserId = userId,
                OwnerId = discussion.Id,
                TenantTypeId = TenantTypeIds.Instance().Discussion(),
                IsLeader = true,
                JoinDate = DateTime.UtcNow
            };

            this.userService.AddUserInTeam(leader);

            // Each ID adds one membership with no filtering, so a repeated ID or one equal to
            // userId is added again. For example, userId 5 with userIds {7, 8} gives three rows,
            // all with the new group ID as OwnerId.
            foreach (var id in userIds)
            {
                UserInTeam member = new UserInTeam
                {
                    UserId = id,
                    OwnerId = discussion.Id,
                    TenantTypeId = TenantTypeIds.Instance().Discussion(),
                    JoinDate = DateTime.UtcNow
                };

                this.userService.AddUserInTeam(member);
            }

            // Only Id is set on the returned group; Name and the other fields stay unset until
            // Update or Rename.
            return discussion;
        }

        /// <summary>
        /// 更新讨论组。
        /// </summary>
        /// <param name="discussion"></param>
        public void Update(Discussion discussion)
        {
            this.discussionRepository.Update(discussion);
        }

        /// <summary>
        /// 重命名讨论组。
        /// </summary>
        /// <param name="discussionId"></param>
        /// <param name="name"></param>
        public void Rename(long discussionId, string name)
        {
            // Loads the stored group so that Update writes the whole record with only Name
            // changed.
            var discussion = this.Get(discussionId);
            discussion.Name = name;
            this.Update(discussion);

            // The session is found by the discussion ID and the discussion tenant type, and its Id
            // is sent with the new name.
            var message = this.messageService.GetSession(discussionId, TenantTypeIds.Instance().Discussion());

            CommunicationClient.SendDiscussionRenameMessage(discussionId, message.Id, name);           
        }

        /// <summary>
        /// 删除讨论组。
        /// </summary>
        /// <param name="discussionId"></param>
        public void Delete(long discussionId)
        {
            // The group row goes first, then every membership whose team ID matches; if the first
            // call throws, the memberships remain.
            this.discussionRepository.DeleteByEntityId(discussionId);
            this.userService.DeleteUserInTeamByTeamId(discussionId);
        }

        /// <summary>
        /// 获取讨论组。
        /// </summary>
        /// <param name="discussionId"></param>
        /// <returns></returns>
        public Discussion Get(long discussionId)
        {
            return this.discussionRepository.Get(discussionId);
        }

        #region IDeleteDataService

        /// <summary>
        /// 删除无用的数据。
        /// </summary>
        public void DeleteUselessData()
        {
            
        }

        /// <summary>
        /// 删除要被删除的用户的数据。
        /// </summary>
        /// <param name="userId"></param>
        public void DeleteUserData(long userId)
        {
            
        }

        /// <summary>
        /// 接管数据的所有权。
        /// </summary>
        /// <param name="fromUserId"></param>
        /// <param name="toUserId"></param>
        public void TakeoverUserData(long fromUserId, long toUserId)
        {
            
        }

        #endregion

        #region ITeamService

        /// <summary>
        /// 租户类型ID。
        /// </summary>
        public string TenantTypeId
        {
            // Same value as the TenantTypeId written on memberships in Create.
            get { return TenantTypeIds.Instance().Discussion(); }
        }

        /// <summary>
        /// 获取讨论组。
        /// </summary>
        /// <param name="teamId"></param>
        /// <returns></returns>
        Team ITeamService.Get(long teamId)
        {
            // Explicit implementation: callers holding ITeamService receive the Discussion as a
            // Team, while the public Get keeps its Discussion return type.
            return this.Get(teamId);
        }

        #endregion
    }
}
