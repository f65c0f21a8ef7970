/*
 * Adjusts points when a microblog is created or deleted. The author receives the create or delete
 * point item with a remark, and a post owned by a team or organization also applies that item to
 * the owning team. Other operation types leave itemKey empty and change nothing.
 */
using Brivivel.Core.Components.Users;
using Brivivel.Events;
using Brivivel.Microblog.Extensions;
using Brivivel.Microblog.Models;
using Brivivel.Core.Components.Points;

namespace Brivivel.Microblog.EventModules
{
    public class MicroblogPointEventModule : IEventModule
    {
        public PointService pointService { get; set; }

        public void RegisterEventHandler()
        {
            EventBus<MicroblogEntity>.Instance().After += new CommonEventHandler<MicroblogEntity, CommonEventArgs>(MicroblogPointModule_After);
        }
        private void MicroblogPointModule_After(MicroblogEntity sender, CommonEventArgs eventArgs)
        {
            var itemKey = string.Empty;
            var remark = string.Empty;

            if (eventArgs.EventOperationType == EventOperationType.Instance().Create())
            {
                itemKey = PointItemKeysExtensions.CreateMicroblog(Brivivel.Core.Components.Points.PointItemKeys.Instance());
                remark = "发布了分享，系统奖励积分";
            }
            else if (eventArgs.EventOperationType == EventOperationType.Instance().Delete())
            {
                itemKey = PointItemKeysExtensions.DeleteMicroblog(Brivivel.Core.Components.Points.PointItemKeys.Instance());
                remark = "删除了分享，系统扣除积分";
            }
            if (!string.IsNullOrEmpty(itemKey))
            {
                pointService.AddUserPoint(sender.UserId, itemKey, remark);
                // Team points apply only to owners that are not users, keyed by OwnerId and the
                // post's tenant type.
                if (sender.TenantTypeId != Brivivel.Core.Components.Users.TenantTypeIdsExtensions.User(Brivivel.Core.TenantTypes.TenantTypeIds.Instance()))
                {
                    pointService.AddTeamPoint(sender.OwnerId, sender.TenantTypeId, itemKey);
                }
            }
        }
    }

    
}
