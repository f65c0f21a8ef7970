/*
 * Listens for Follow events and, after a follow is deleted, asks the activity service to remove
 * activities from the follower's inbox, passing the follower's id, the followed user's id and the
 * User tenant type.
 */
using Brivivel.Core.Components.Activities;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;
using Brivivel.Events;

namespace Brivivel.Core.Components.Following.EventModules
{
    public class FollowActivityEventModule : IEventModule
    {
        public ActivityService activityService { get; set; }

        #region IEventModule 成员

        public void RegisterEventHandler()
        {
            EventBus<Follow>.Instance().After += Follow_After;
        }

        /// <summary>
        /// 取消关注之后删除关注者动态
        /// </summary>
        /// <param name="follow"></param>
        /// <param name="eventArgs"></param>
        void Follow_After(Follow follow, CommonEventArgs eventArgs)
        {
            // Create and Update events, both raised by FollowService, are ignored here.
            if (eventArgs.EventOperationType == EventOperationType.Instance().Delete())
            {
                activityService.RemoveActivityInUserInbox(follow.UserId, follow.FollowedUserId, TenantTypeIds.Instance().User());
            }
        }

        #endregion
    }
}
