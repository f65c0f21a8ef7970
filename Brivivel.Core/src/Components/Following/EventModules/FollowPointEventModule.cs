/*
 * Awards or deducts points for both sides of a follow when Follow events fire: the follower and
 * the followed user each get the same point item, with a message of their own.
 */
using Brivivel.Core.Components.Points;
using Brivivel.Core.Components.Users;
using Brivivel.Events;

namespace Brivivel.Core.Components.Following.EventModules
{
    public class FollowPointEventModule : IEventModule
    {
        public PointService pointService { get; set; }

        #region IEventModule 成员

        public void RegisterEventHandler()
        {
            EventBus<Follow>.Instance().After += FollowPointModule_After;
        }



        void FollowPointModule_After(Follow sender, CommonEventArgs eventArgs)
        {
            string pointItemKey = string.Empty;
            string actorMessage = string.Empty;
            string targetMessage = string.Empty;
            // Create maps to the FollowUser item and Delete to CancelFollowUser. Any other type
            // leaves the key empty, including the Update that FollowService raises when a reverse
            // follow loses IsMutual.
            if (eventArgs.EventOperationType == EventOperationType.Instance().Create())
            {
                pointItemKey = PointItemKeys.Instance().FollowUser();
                actorMessage = "关注了一个同事，系统奖励积分";
                targetMessage = "增加了一个粉丝，系统奖励积分";
            }
            else if (eventArgs.EventOperationType == EventOperationType.Instance().Delete())
            {
                pointItemKey = PointItemKeys.Instance().CancelFollowUser();
                actorMessage = "取消了对同事的关注，系统扣除积分";
                targetMessage = "失去了一个粉丝，系统扣除积分";
            }

            // The empty key is the signal to skip, so no points move for other operations.
            if (!string.IsNullOrEmpty(pointItemKey))
            {
                pointService.AddUserPoint(sender.UserId, pointItemKey, actorMessage);
                pointService.AddUserPoint(sender.FollowedUserId, pointItemKey, targetMessage);
            }

        }

        #endregion
    }
}
