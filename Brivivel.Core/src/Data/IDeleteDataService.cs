namespace Brivivel.Core.Data
{
    /// <summary>
    /// Cleanup contract: purge data, remove one user's data, or hand it over to another user.
    /// </summary>
    public interface IDeleteDataService
    {
        /// <summary>
        /// 清理无效数据
        /// </summary>
        void DeleteUselessData();

        /// <summary>
        /// 删除一个用户的数据
        /// </summary>
        void DeleteUserData(long userId);

        /// <summary>
        /// 将userId对应的数据，重新分配个新的用户
        /// </summary>
        /// <param name="fromUserId">需要移交的原始用户</param>
        /// <param name="toUserId">目标用户</param>
        void TakeoverUserData(long fromUserId, long toUserId);
    }
}
