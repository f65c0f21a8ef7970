/*
 * Declares notice storage per receiving user on top of IRepository, adding an unhandled count, a
 * bulk handled update and a paged list filtered by handled state.
 */
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Notices.Repositories
{
    public interface INoticeRepository : IRepository<Notice>
    {
        /// <summary>
        /// 查询未处理的消息总数
        /// </summary>
        int GetUnhandledCount(long userId);

        /// <summary>
        /// 设置所有消息为已处理状态
        /// </summary>
        /// <param name="userId">接收用户ID</param>
        void SetHandledAll(long userId);

        /// <summary>
        /// 获取用户消息列表
        /// </summary>
        /// <param name="isHandled">null获取所有消息，false获取未处理消息，true获取已处理消息</param>
        PagingDataSet<Notice> GetNotices(long userId, bool? isHandled, int pageSize, int pageIndex);
    }
}
