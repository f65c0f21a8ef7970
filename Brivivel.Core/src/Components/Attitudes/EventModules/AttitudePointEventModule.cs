/*
 * Subscribes to attitude events and turns each into a point change for the rated object's owner,
 * not the voter. Support uses the Suppose item and Oppose the Oppose item, including the Oppose
 * raised on a unidirectional withdrawal. Each RegisterEventHandler call adds another subscription.
 */
using Brivivel.Core.Components.Points;
using Brivivel.Events;

namespace Brivivel.Core.Components.Attitudes.EventModules
{
	public class AttitudePointEventModule:IEventModule
    {
        public PointService pointService { get; set; }

        public void RegisterEventHandler()
        {
            EventBus<long, AttitudeEventArgs>.Instance().After += AttitudePointModule_After;
        }

        private void AttitudePointModule_After(long objectId ,AttitudeEventArgs eventArgs)
        {
            var pointItemKey = string.Empty;
            var operationComment = string.Empty;
            //记积分时针对赞同和反对关系进行拆解
            if (eventArgs.EventOperationType == EventOperationType.Instance().Support())
            {
                pointItemKey = PointItemKeys.Instance().Suppose();
                operationComment = "收到了顶/赞，系统奖励积分";
            }
            else if (eventArgs.EventOperationType == EventOperationType.Instance().Oppose())
            {
                pointItemKey = PointItemKeys.Instance().Oppose();
                operationComment = "收到了踩/取消赞，系统扣除积分";
            }
            // pointItemKey stays empty for any other operation type, which skips the point call.
            if (!string.IsNullOrEmpty(pointItemKey))
            {
                pointService.AddUserPoint(eventArgs.OwnerId, pointItemKey, operationComment);
            }
        }
    }
}
