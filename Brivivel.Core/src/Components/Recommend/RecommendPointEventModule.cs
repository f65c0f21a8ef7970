/*
 * Awards points when a recommendation is created. A recommended user gets the recommend-user point
 * item, and for any other tenant type the user in the recommendation's UserId gets the
 * recommend-content item.
 */
namespace Brivivel.Core.Components.Recommend
{
    #region using

    using Brivivel.Core.Components.Users;
    using Brivivel.Core.TenantTypes;
    using Brivivel.Events;
    using Brivivel.Core.Components.Points;

    #endregion
    public class RecommendPointEventModule : IEventModule
    {
        public PointService pointService { get; set; }
        public void RegisterEventHandler()
        {
            // Each call adds one more handler, so registering twice would award points twice per
            // event.
            EventBus<RecommendItem>.Instance().After += RecommendPointModule_After;
        }
        private void RecommendPointModule_After(RecommendItem recommend, CommonEventArgs eventArgs)
        {
            string pointItemKey = string.Empty;
            string pointRemark = string.Empty;

            // Only Create events with a non-empty TenantTypeId award points; other operations are
            // ignored.
            if (eventArgs.EventOperationType == EventOperationType.Instance().Create() && !string.IsNullOrEmpty(recommend.TenantTypeId) && !(recommend.TenantTypeId == null))
            {
                // 是推荐用户
                if (recommend.TenantTypeId == TenantTypeIds.Instance().User())
                {
                    pointItemKey = PointItemKeys.Instance().RecommendUser();
                    pointRemark = "被管理员推荐，系统奖励积分";
                    // For a recommended user, ItemId is the id that receives the points.
                    pointService.AddUserPoint(recommend.ItemId, pointItemKey, pointRemark);
                }
                else
                {
                    pointItemKey = PointItemKeys.Instance().RecommendContent();
                    pointRemark = "内容被管理员推荐，系统奖励积分";
                    // For content, the points go to recommend.UserId rather than ItemId.
                    pointService.AddUserPoint(recommend.UserId, pointItemKey, pointRemark);
                }
            }
        }
    }
}
