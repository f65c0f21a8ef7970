/*
 * Pushes new-activity notices to browsers through the SignalR ActivityHub, calling the client-side
 * newActivitiesNotice handler with the same five arguments in every case. Notices go to a single
 * user name, to a list of user ids resolved to names one at a time, or to every connected client.
 */
using Brivivel.Core.Components.Activities;
using Brivivel.Core.Components.Requests;
using Brivivel.Core.Components.Users;
using Microsoft.AspNet.SignalR;
using System.Collections.Generic;
using System.Web;

namespace Brivivel.Core.Hubs
{
    public class ActivityMessenger
    {
        #region 动态提醒
        /// <summary>
        /// 通知某位用户有新的动态
        /// </summary>
        public static void SendNewActivitiesNoticeToUser(string userName,
            string ownerTenantTypeId, string activityTenantTypeId = null,
            string activityItemKey = null, long ownerId = 0, long userCreated = 0L)
        {
            // The hub context comes from GlobalHost because these static methods run outside any
            // hub instance.
            var context = GlobalHost.ConnectionManager
                .GetHubContext<ActivityHub>();
            //通知最新动态
            context.Clients.User(userName).newActivitiesNotice(ownerTenantTypeId
                , activityTenantTypeId, activityItemKey, ownerId, userCreated);
        }

        /// <summary>
        /// 通知某些用户有新的动态
        /// </summary>
        public static void SendNewActivitiesNoticeToUser(IEnumerable<long> userIds,
            string ownerTenantTypeId, string activityTenantTypeId = null,
            string activityItemKey = null, long ownerId = 0, long userCreated = 0L)
        {
            foreach (var userId in userIds)
            {
                // Clients.User is addressed by user name here, so each id is looked up and sent to
                // separately; an empty list sends nothing.
                var userName = UserContext.GetUserNameByUserId(userId);
                SendNewActivitiesNoticeToUser(userName, ownerTenantTypeId,
                    activityTenantTypeId, activityItemKey, ownerId, userCreated);
            }
        }

        public static void SendNewActivitiesNoticeToTeam(string ownerTenantTypeId,
            string activityTenantTypeId = null, string activityItemKey = null,
            long ownerId = 0, long userCreated = 0L)
        {
            var context = GlobalHost.ConnectionManager
                .GetHubContext<ActivityHub>();
            //通知最新动态
            context.Clients.All.newActivitiesNotice(ownerTenantTypeId
                , activityTenantTypeId, activityItemKey, ownerId, userCreated);
        }

        #endregion
    }
}
