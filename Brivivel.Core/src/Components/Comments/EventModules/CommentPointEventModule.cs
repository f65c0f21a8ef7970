/*
 * Awards or deducts points for a comment's author when a comment is created or deleted, by
 * handling the After event that CommentService raises on EventBus<Comment>.
 */
using Brivivel.Core.Components.Points;
using Brivivel.Events;

namespace Brivivel.Core.Components.Comments.EventModules
{
    public class CommentPointEventModule : IEventModule
    {
        public PointService pointService { get; set; }

        public void RegisterEventHandler()
        {
            // Each call adds one more subscription, so calling RegisterEventHandler twice would
            // change points twice for every event.
            EventBus<Comment>.Instance().After += CommentPointEventModel_After;
        }

        void CommentPointEventModel_After(Comment comment, CommonEventArgs eventArgs)
        {
            var itemKey = string.Empty;
            var description = string.Empty;
            if (eventArgs.EventOperationType == EventOperationType.Instance().Create())
            {
                itemKey = PointItemKeys.Instance().CreateComment();
                description = "发表了评论，系统奖励积分";
            }
            else if (eventArgs.EventOperationType == EventOperationType.Instance().Delete())
            {
                itemKey = PointItemKeys.Instance().DeleteComment();
                description = "删除了评论，系统扣除积分";
            }

            // Other operation types leave itemKey empty, so no points change. Points go to the
            // comment's author, not to the owner of the commented object.
            if (!string.IsNullOrEmpty(itemKey))
            {
                pointService.AddUserPoint(comment.UserId, itemKey, description);
            }
        }

    }
}
