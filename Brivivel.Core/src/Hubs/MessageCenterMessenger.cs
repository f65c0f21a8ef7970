/*
 * Pushes message-center events to single users through MessageCenterHub: reset unread counts, new
 * notices, new requests and new reminders. Each method resolves a user id to a user name, takes
 * the hub context from GlobalHost and calls a client-side handler by name. The notice, request and
 * reminder handlers each receive an id, a title, content, an icon URL, a target URL and a width
 * value.
 */
using Brivivel.Core.Components.Notices;
using Brivivel.Core.Components.Reminder;
using Brivivel.Core.Components.Requests;
using Brivivel.Core.Components.Users;
using Microsoft.AspNet.SignalR;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Brivivel.Core.Hubs
{
    public class MessageCenterMessenger
    {
        /// <summary>
        /// 重设经典消息计数
        /// </summary>
        public static void ResetNewMessageCount(long userId,
            int noticeCount, int messageCount, int reminderCount, int requestCount)
        {
            var context = GlobalHost.ConnectionManager
                .GetHubContext<MessageCenterHub>();
            // The four counts are sent as given, so the client replaces its counters rather than
            // adding to them.
            context.Clients.User(UserContext.GetUserNameByUserId(userId))
                .resetNewMessageCount(noticeCount, messageCount, reminderCount, requestCount);
        }

        /// <summary>
        /// 通知某人有新的通知
        /// </summary>
        public static void SendNoticeToUser(Notice notice, int pageWidth = 0)
        {
            var title = "您有新的通知";
            // The fixed default title is kept when the notice's own title is null or empty.
            if (!string.IsNullOrEmpty(notice.Title))
            {
                title = notice.Title;
            }
            var icon = string.Empty;
            // A positive sender id gives that sender's medium avatar; a zero or negative id falls
            // back to the site logo path.
            if (notice.FromUserId > 0)
            {
                icon = SiteUrls.Instance().UserAvatar(notice.FromUserId, AvatarSizeType.Medium);
            }
            else
            {
                icon = "/Content/images/logo.jpg";
            }

            var context = GlobalHost.ConnectionManager
                .GetHubContext<MessageCenterHub>();
            context.Clients.User(UserContext.GetUserNameByUserId(notice.ToUserId))
                .newNotice(notice.Id, title, notice.Content,
                    icon, notice.Url, pageWidth);
        }

        /// <summary>
        /// 通知某人有新的请求
        /// </summary>
        public static void SendRequestToUser(RequestEntity request, IEnumerable<long> receiverIds)
        {
            // A null request or receiver list sends nothing. Otherwise the title, content, icon
            // and URL are built once and shared by every receiver.
            if (request == null || receiverIds == null)
                return;

            var title = "您有新的请求";
            var content = RequestViewManager.GetParsedView(request);

            var icon = SiteUrls.Instance().UserAvatar(request.UserSender, AvatarSizeType.Medium);
            var url = SiteUrls.Instance()._MessageCenter("requestList");
            // ToList enumerates the receiver ids once before sending, and each receiver gets a
            // separate call.
            foreach (var userId in receiverIds.ToList())
            {
                var context = GlobalHost.ConnectionManager
                .GetHubContext<MessageCenterHub>();
                context.Clients.User(UserContext.GetUserNameByUserId(userId))
                    .newRequest(request.Id, title, content,
                        icon, url, 404);
            }
        }

        /// <summary>
        /// 通知某人有新的提醒
        /// </summary>
        public static void SendReminderToUser(Reminder reminder)
        {
            // Reminders always use the fixed title and logo. Their text, link and page width come
            // from the reminder's own methods.
            var title = "您有新的提醒";
            var icon = "/Content/images/logo.jpg";

            var context = GlobalHost.ConnectionManager
                .GetHubContext<MessageCenterHub>();
            context.Clients.User(UserContext.GetUserNameByUserId(reminder.UserId))
                .newReminder(reminder.Id, title, reminder.GetDescription(),
                    icon, reminder.GetTenantUrl(), reminder.GetTenantPageWidth());
        }
    }
}
