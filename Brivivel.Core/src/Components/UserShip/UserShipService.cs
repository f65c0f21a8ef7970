/*
 * Manages parent–child links between users: Add stores a pending link and sends a request to the
 * other user, AcceptUserShip marks a link accepted and raises an update event, and DeleteUserShip
 * removes links in either direction. The read methods turn links into user ids or users. The
 * repository and the two services are set through properties, and Add needs UserShipRepository and
 * reqService set before it runs.
 */
using System;
using System.Collections.Generic;
using Brivivel.Core.Components.Users;
using Brivivel.Database.NHibernate;
using Brivivel.Core.Components.Requests;
using Brivivel.Events;
using System.Linq;

namespace Brivivel.Core.Components.UserShip
{
    public class UserShipService
    {
        public IRepository<UserShipEntity> UserShipRepository { get; set; }
        public UserService userService { get; set; }
        public RequestService reqService { get; set; }

        /// <summary>
        /// Returns false for a self-link or when a link already exists in either direction;
        /// otherwise it returns true, even when invitationType matches neither key and nothing is
        /// stored.
        /// </summary>
        public bool Add(long userId, long currentUserId, string invitationType)
        {
            if (userId == currentUserId)
            {
                return false;
            }

            var usEntitys = UserShipRepository.Fetch(u => (u.ParentUserId == userId && u.ChildUserId == currentUserId) || (u.ChildUserId == userId && u.ParentUserId == currentUserId));

            if (usEntitys.Any())
            {
                return false;
            }

            UserShipEntity usEntity = null;

            // For a superior invitation userId becomes the parent of the current user from
            // UserContext, and for a subordinate one it becomes the child; e.g. userId 5, current
            // user 7 and a superior invitation give parent 5, child 7.
            if (invitationType == RequestType.Instance.UserShipAddSuperior())
            {
                usEntity = new UserShipEntity { ParentUserId = userId, ChildUserId = UserContext.CurrentUser.UserId };
            }
            else if (invitationType == RequestType.Instance.UserShipAddSubordinate())
            {
                usEntity = new UserShipEntity { ParentUserId = UserContext.CurrentUser.UserId, ChildUserId = userId };
            }
            if (usEntity != null)
            {
                usEntity.DateCreated = DateTime.UtcNow;
                usEntity.Status = UserShipStatus.Unhandled;
                // The link is saved first so its generated Id can be stored as the request's
                // RelativeObjectId, which the request event handler later reads back.
                UserShipRepository.Create(usEntity);
                reqService.Create(new RequestEntity { UserProcessor = null, UserSender = UserContext.CurrentUser.UserId, DateCreated = DateTime.UtcNow, Status = RequestStatus.Unhandled, Type = invitationType, RelativeObjectId = usEntity.Id }, new long[] { userId });
            }


            return true;
        }

        /// <summary>
        /// An unknown id is ignored without error; the event is raised only after the update is
        /// stored.
        /// </summary>
        public void AcceptUserShip(long userShipId)
        {
            var usEntity = UserShipRepository.Get(userShipId);

            if (usEntity == null)
            {
                return;
            }

            usEntity.Status = UserShipStatus.Accept;
            UserShipRepository.Update(usEntity);

            EventBus<UserShipEntity>.Instance().OnAfter(usEntity, new CommonEventArgs(EventOperationType.Instance().Update()));
        }

        public void DeleteUserShip(long userId1, long userId2)
        {
            var usEntitys = UserShipRepository.Fetch(us => (us.ParentUserId == userId1 && us.ChildUserId == userId2) || (us.ParentUserId == userId2 && us.ChildUserId == userId1));

            if (!usEntitys.Any())
            {
                return;
            }

            foreach (var usEntity in usEntitys)
            {
                UserShipRepository.Delete(usEntity);
            }
        }

        public IEnumerable<User> GetParents(long userId)
        {
            // Parents are ordered oldest link first, and links of any status count, pending or
            // accepted.
            return userService.GetUsers(UserShipRepository.Fetch(us => us.ChildUserId == userId, o => o.Asc(n => n.DateCreated)).Select(us => us.ParentUserId)); 
        }

        public IEnumerable<User> GetChildren(long userId)
        {
            return userService.GetUsers(UserShipRepository.Fetch(us => us.ParentUserId == userId, o => o.Asc(n => n.DateCreated)).Select(us => us.ChildUserId));
        }

        /// <summary>
        /// Children come first, then parents, then the user itself, with no status filter; e.g.
        /// user 5 with child 8 and parent 2 yields [8, 2, 5].
        /// </summary>
        public IEnumerable<long> GetUserShipMemberId(long userId)
        {
            var childUserIds = UserShipRepository.Fetch(us => us.ParentUserId == userId).Select(us => us.ChildUserId);
            var parentUserIds = UserShipRepository.Fetch(us => us.ChildUserId == userId).Select(us => us.ParentUserId);
            var userIds = new List<long>();

            userIds.AddRange(childUserIds);
            userIds.AddRange(parentUserIds);
            userIds.Add(userId);

            return userIds;
        }

        /// <summary>
        /// Direction matters here: swapping parentId and childId finds the opposite link.
        /// </summary>
        public UserShipEntity GetUserShipEntity(long parentId, long childId)
        {
            return UserShipRepository.Get(us => us.ParentUserId == parentId && us.ChildUserId == childId);
        }

        public UserShipEntity Get(long usId)
        {
            return UserShipRepository.Get(usId);
        }
    }
}
