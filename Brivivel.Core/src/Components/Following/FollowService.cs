/*
 * Coordinates following between users. Follow and CancelFollow write follow rows through the
 * repository and keep the IsMutual flag equal on a pair of reverse follows. They also adjust the
 * FollowCount and FollowerCount owner-data counters and raise Follow events, which the follow
 * event modules turn into activity cleanup and point changes. The other methods read follows, page
 * followed users or followers as User sets, or hand cleanup to the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Brivivel.Environment;
using Brivivel.Events;
using Brivivel.Database.Paging;
using Brivivel.Core.Components.Following.Repositories;
using Brivivel.Core.Components.OwnerDatas;
using Brivivel.Core.Components.Categories;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Following
{
    /// <summary>
    /// Supplies the owner-data key names used by the follow counters, as extension methods on
    /// OwnerDataKeys.
    /// </summary>
    public static class OwnerDataKeysExtension
    {
        public static string FollowerCount(this OwnerDataKeys ownerDataKeys)
        {
            return "FollowerCount";
        }

        public static string FollowCount(this OwnerDataKeys ownerDataKeys)
        {
            return "FollowCount";
        }
    }


    public class FollowService : Brivivel.Core.Data.IDeleteDataService
    { 
        public IFollowRepository followRepository { get; set; }

        public OwnerDataService ownerDataService { get; set; }

        public Brivivel.Core.Components.Categories.CategoryService categoryService { get; set; }

        public Brivivel.Core.Components.Users.UserService userService { get; set; }

        public void Follow(long userId, long followedUserId)
        {
            // A repeat follow returns here, so counters and events are not applied twice.
            Follow follow = Get(userId, followedUserId);
            if (follow != null)
            {
                return;
            }
            follow = new Follow();
            follow.UserId = userId;
            follow.FollowedUserId = followedUserId;
            follow.DateCreated = DateTime.UtcNow;

            // Example: if B already follows A when A follows B, B's row is updated to mutual
            // before A's row is inserted as mutual.
            Follow reverseFollow = Get(followedUserId, userId);
            if (reverseFollow != null)
            {
                //reverse做个标记
                follow.IsMutual = true;
                reverseFollow.IsMutual = true;
                followRepository.Update(reverseFollow);
            }

            followRepository.Insert(follow);

            // Raised after the insert; its Create type is what the point module awards for.
            EventBus<Follow>.Instance().OnAfter(follow, new CommonEventArgs(EventOperationType.Instance().Create()));

            //更新计数器
            ownerDataService.AddLong(userId, TenantTypeIds.Instance().User(), OwnerDataKeys.Instance().FollowCount(), 1);
            ownerDataService.AddLong(followedUserId, TenantTypeIds.Instance().User(), OwnerDataKeys.Instance().FollowerCount(), 1);

        }




        public void CancelFollow(long userId, long followedUserId)
        {
            // Nothing happens when no follow exists, so counters never drop for a pair that was
            // not followed.
            var follow = followRepository.Get(userId, followedUserId);
            if (follow != null)
            {
                followRepository.Delete(follow);

                //更新计数器
                ownerDataService.AddLong(userId, TenantTypeIds.Instance().User(), OwnerDataKeys.Instance().FollowCount(), -1);
                // Counters move by -1 before the Delete event fires, and that event is what the
                // activity and point modules act on.
                ownerDataService.AddLong(followedUserId, TenantTypeIds.Instance().User(), OwnerDataKeys.Instance().FollowerCount(), -1);

                EventBus<Follow>.Instance().OnAfter(follow, new CommonEventArgs(EventOperationType.Instance().Delete()));

                //取消标记
                Follow reverseFollow = followRepository.Get(followedUserId, userId);
                if (reverseFollow != null)
                {
                    reverseFollow.IsMutual = false;
                    followRepository.Update(reverseFollow);
                    EventBus<Follow>.Instance().OnAfter(reverseFollow, new CommonEventArgs(EventOperationType.Instance().Update()));
                }
            }
        }

        public void SetFollowedUserCategory(long userId, long followedUserId, IEnumerable<long> categoryIds)
        {
            var follow = Get(userId, followedUserId);
            if (follow == null)
            {
                return;
            }
            // Categories are replaced wholesale: the old set is cleared first, and a null or empty
            // list leaves the follow with none.
            categoryService.ClearCategoriesFromItem(follow.Id, TenantTypeIds.Instance().Follow());
            if (categoryIds != null && categoryIds.Count() > 0)
            {
                categoryService.AddCategoriesToItem(follow.Id, categoryIds);
            }
        }







        public Follow Get(long userId, long followedUserId)
        {
            return followRepository.Get(userId, followedUserId);
        }




        public bool IsFollowed(long userId, long followedUserId)
        {
            Follow follow = Get(userId, followedUserId);
            if (follow == null)
            {
                return false;
            }
            return true;
        }

        public PagingDataSet<User> GetFollowed(long userId,long? ownerId, int pageSize = 10, int pageIndex = 1)
        {
            var data = followRepository.GetFollowed(userId, ownerId, pageSize, pageIndex);
            // Users are loaded from the page's FollowedUserId values, and the paging figures are
            // copied from the follow page, so TotalRecords counts follow rows.
            var users = userService.GetUsers(data.Select(n => n.FollowedUserId));
            return new PagingDataSet<User>(users)
            {
                PageSize = data.PageSize,
                PageIndex = data.PageIndex,
                TotalRecords = data.TotalRecords,
                QueryDuration = data.QueryDuration 
            };
        }

        public PagingDataSet<User> GetFollower(long userId, long? ownerId = null, int pageSize = 10, int pageIndex = 1)
        {
            var data = followRepository.GetFollower(userId, ownerId,pageSize, pageIndex);
            // Mirrors GetFollowed but loads users from the followers' UserId values.
            var users = userService.GetUsers(data.Select(n => n.UserId));
            return new PagingDataSet<User>(users)
            {
                PageSize = data.PageSize,
                PageIndex = data.PageIndex,
                TotalRecords = data.TotalRecords,
                QueryDuration = data.QueryDuration
            };
        }

        public IEnumerable<Follow> GetRecent(DateTime lastStart)
        {
            return followRepository.GetRecent(lastStart);
        }



        public void DeleteUselessData()
        {
            followRepository.DeleteUselessData();
        }

        public void DeleteUserData(long userId)
        {
            followRepository.DeleteUserData(userId);
        }

        public void TakeoverUserData(long fromUserId, long toUserId)
        {
        }
    }
}
