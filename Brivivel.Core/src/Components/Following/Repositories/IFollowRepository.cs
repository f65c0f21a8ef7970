using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;
using System;
using System.Collections.Generic;

namespace Brivivel.Core.Components.Following.Repositories
{
    /// <summary>
    /// Group ids come from FollowSpecifyGroupIds. In GetFollowed userId is the follower, and in
    /// GetFollower it is the followed user, so the two calls read opposite directions.
    /// </summary>
    public interface IFollowRepository : IRepository<Follow>
    {
        /// <summary>
        /// 获得
        /// </summary>
        Follow Get(long userId, long followedUserId);

        /// <summary>
        /// 获得用户（owner)关注的所有对象（由于逻辑的改变，这个方法现在只适用于关注用户）
        /// 注：如果分组互相关注(groupid == -1)则显示在未分组(groupid == 0)列表里
        /// </summary>
        /// <param name="userId">关注人Id</param>
        /// <param name="ownerId">可空,如果所有权拥有者(被关注用户)Id不为空，则只获取相应用户的关注列表</param>
        PagingDataSet<Follow> GetFollowed(long userId, long? ownerId, int pageSize, int pageIndex);

        /// <summary>
        /// 获得关注用户（owner)的所有粉丝
        /// </summary>
        /// <param name="userId">被关注人Id</param>
        /// <param name="ownerId">可空,如果所有权拥有者(关注人)Id不为空，则只获取相应用户的被关注列表</param>
        PagingDataSet<Follow> GetFollower(long userId, long? ownerId, int pageSize, int pageIndex);

        /// <summary>
        /// 获得最近开始的关注的所有记录
        /// </summary>
        IEnumerable<Follow> GetRecent(DateTime lastStart);

        /// <summary>
        /// 删除无效的数据，在数据库变动异常时可清理垃圾数据
        /// </summary>
        void DeleteUselessData();

        /// <summary>
        /// Removes one user's records, separate from the general DeleteUselessData cleanup.
        /// </summary>
        void DeleteUserData(long userId);
    }
}
