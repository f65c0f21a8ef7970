/*
 * Creates notices for users and pushes each new one to the receiver's message center, then serves
 * reads and state changes over the stored notices. Send builds the notice, raises the
 * before-create event, inserts it, raises the after-create event and only then tries the push. A
 * push failure is therefore logged, and the saved notice is still returned. BatchSend is a loop
 * over Send. Queries and the bulk handled update go straight to the repository, while deleting
 * handled notices reads them all and removes them one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brivivel.Core.Components.Notices.Repositories;
using Brivivel.Core.Hubs;
using Brivivel.Database.Paging;
using Brivivel.Database.PetaPoco;
using Brivivel.Events;
using Brivivel.Logging;

namespace Brivivel.Core.Components.Notices
{
    /// <summary>
    /// 通知业务逻辑：发送（并即时推送到接收人的消息中心）、查询、处理与删除
    /// </summary>
    public class NoticeService
    {
        private INoticeRepository noticeRepository = new NoticeRepository();

        /// <summary>
        /// 发送通知
        /// </summary>
        /// <param name="fromUserId">发送人</param>
        /// <param name="toUserId">接收人</param>
        /// <param name="content">通知内容</param>
        /// <param name="url">查看链接</param>
        /// <param name="pageWidth">查看页面的宽度</param>
        /// <param name="objectId">相关对象Id</param>
        /// <param name="tenantTypeId">相关对象的租户类型</param>
        public Notice Send(long fromUserId, long toUserId, string content, string url, int pageWidth, long objectId = 0, string tenantTypeId = null)
        {
            // A receiver id of zero or less returns null before anything is built, stored or
            // raised.
            if (toUserId <= 0)
            {
                return null;
            }
            // Title is not set here, so it stays null.
            var notice = new Notice
            {
                FromUserId = fromUserId,
                ToUserId = toUserId,
                Content = content,
                Url = url,
                PageWidth = pageWidth,
                ObjectId = objectId,
                TenantTypeId = tenantTypeId,
                IsHandled = false,
                DateCreated = DateTime.UtcNow
            };
            // Both events use the create operation type and name the sender as the acting user.
            EventBus<Notice>.Instance().OnBefore(notice, new CommonEventArgs(EventOperationType.Instance().Create(), fromUserId));
            noticeRepository.Insert(notice);
            EventBus<Notice>.Instance().OnAfter(notice, new CommonEventArgs(EventOperationType.Instance().Create(), fromUserId));

            try
            {
                MessageCenterMessenger.SendNoticeToUser(notice, pageWidth);
            }
            catch (Exception e)
            {
                // The push only updates open pages; the notice is stored either way.
                LoggerFactory.GetLogger().Error(e, "推送通知失败");
            }
            return notice;
        }

        /// <summary>
        /// 向多个用户发送同一通知（每人一次，发送人自己除外）
        /// </summary>
        public void BatchSend(long fromUserId, IEnumerable<long> toUserIds, string content, string url, int pageWidth)
        {
            if (toUserIds == null)
            {
                return;
            }
            // Distinct gives each receiver one notice: ids [5, 5, 9] from sender 9 produce a
            // single notice to 5.
            foreach (long toUserId in toUserIds.Distinct().ToList())
            {
                if (toUserId == fromUserId)
                {
                    continue;
                }
                // Send's own check still drops receiver ids of zero or less.
                Send(fromUserId, toUserId, content, url, pageWidth);
            }
        }

        public Notice Get(long noticeId)
        {
            return noticeRepository.Get(noticeId);
        }

        /// <summary>
        /// 获取用户的通知
        /// </summary>
        /// <param name="isHandled">null获取所有通知，false获取未处理通知，true获取已处理通知</param>
        public PagingDataSet<Notice> GetNotices(long userId, bool? isHandled, int pageSize, int pageIndex)
        {
            return noticeRepository.GetNotices(userId, isHandled, pageSize, pageIndex);
        }

        /// <summary>
        /// 获取用户未处理的通知数
        /// </summary>
        public int GetUnhandledCount(long userId)
        {
            return noticeRepository.GetUnhandledCount(userId);
        }

        /// <summary>
        /// 设置通知为已处理
        /// </summary>
        public void SetHandled(long noticeId)
        {
            var notice = noticeRepository.Get(noticeId);
            // A missing or already handled notice is left alone, so no write is made.
            if (notice == null || notice.IsHandled)
            {
                return;
            }
            notice.IsHandled = true;
            noticeRepository.Update(notice);
        }

        /// <summary>
        /// 设置用户的所有通知为已处理
        /// </summary>
        public void SetHandledAll(long userId)
        {
            noticeRepository.SetHandledAll(userId);
        }

        /// <summary>
        /// 删除用户已处理的通知
        /// </summary>
        public void DeleteHandledNotices(long userId)
        {
            // A page size of int.MaxValue with page 1 loads every handled notice in one page, and
            // ToList copies them before any delete.
            var handled = noticeRepository.GetNotices(userId, true, int.MaxValue, 1);
            foreach (var notice in handled.ToList())
            {
                noticeRepository.Delete(notice);
            }
        }
    }
}
