/*
 * Manages recommend items around EventBus<RecommendItem>. After their checks pass, Create, Update
 * and Delete raise OnBefore, call the repository, then raise OnAfter. Update raises OnAfter every
 * time; Create raises it only when Insert produced a positive Id, and Delete only when a row was
 * removed. Reads pass straight through to the two repositories. Both repositories are public
 * properties that must be assigned before use.
 */
namespace Brivivel.Core.Components.Recommend
{
    #region using

    using System;
    using System.Collections.Generic;
    using Brivivel.Core.Components.Recommend.Repositories;
    using Brivivel.Database.Paging;
    using Brivivel.Events;

    #endregion

    /// <summary>
    /// 推荐服务：推荐项的增删改查与排序，推荐类别的读取。
    /// </summary>
    public class RecommendService
    {
        public IRecommendItemRepository recommendItemRepository { get; set; }

        public IRecommendItemTypeRepository recommendItemTypeRepository { get; set; }

        /// <summary>
        /// 创建推荐项；同一对象在同一推荐类别里只推荐一次。
        /// </summary>
        public bool Create(RecommendItem item)
        {
            // A null item or an empty RecommendTypeId returns false before any event is raised.
            if (item == null || string.IsNullOrEmpty(item.RecommendTypeId))
            {
                return false;
            }
            // The duplicate check runs only for a positive ItemId; an item whose ItemId is 0 or
            // less skips it.
            if (item.ItemId > 0 && recommendItemRepository.Get(item.ItemId, item.RecommendTypeId) != null)
            {
                return false;
            }
            item.DateCreated = DateTime.UtcNow;
            // Raised after DateCreated is stamped, so handlers see the final timestamp.
            EventBus<RecommendItem>.Instance().OnBefore(item, new CommonEventArgs(EventOperationType.Instance().Create()));
            recommendItemRepository.Insert(item);
            // An Id of 0 or less after Insert counts as failure. The method returns false and
            // raises no OnAfter, although OnBefore was already raised.
            if (item.Id <= 0)
            {
                return false;
            }
            EventBus<RecommendItem>.Instance().OnAfter(item, new CommonEventArgs(EventOperationType.Instance().Create()));
            return true;
        }

        /// <summary>
        /// 保存推荐项。
        /// </summary>
        public void Update(RecommendItem item)
        {
            if (item == null)
            {
                return;
            }
            EventBus<RecommendItem>.Instance().OnBefore(item, new CommonEventArgs(EventOperationType.Instance().Update()));
            recommendItemRepository.Update(item);
            EventBus<RecommendItem>.Instance().OnAfter(item, new CommonEventArgs(EventOperationType.Instance().Update()));
        }

        /// <summary>
        /// 删除推荐项。
        /// </summary>
        public void Delete(long recommendId)
        {
            // Loading first gives the event handlers the full item, and a missing id raises no
            // events.
            RecommendItem item = recommendItemRepository.Get(recommendId);
            if (item == null)
            {
                return;
            }
            EventBus<RecommendItem>.Instance().OnBefore(item, new CommonEventArgs(EventOperationType.Instance().Delete()));
            // OnAfter is raised only when at least one row was deleted.
            if (recommendItemRepository.Delete(item) > 0)
            {
                EventBus<RecommendItem>.Instance().OnAfter(item, new CommonEventArgs(EventOperationType.Instance().Delete()));
            }
        }

        /// <summary>
        /// 推荐项，没有时为 null。
        /// </summary>
        public RecommendItem Get(long recommendId)
        {
            return recommendItemRepository.Get(recommendId);
        }

        /// <summary>
        /// 对象在某推荐类别里的推荐项，没有时为 null。
        /// </summary>
        public RecommendItem Get(long itemId, string recommendTypeId)
        {
            return recommendItemRepository.Get(itemId, recommendTypeId);
        }

        /// <summary>
        /// 某推荐类别里未过期的前 topNumber 个推荐项，按显示顺序。
        /// </summary>
        public IEnumerable<RecommendItem> GetTops(int topNumber, string recommendTypeId)
        {
            return recommendItemRepository.GetTops(topNumber, recommendTypeId);
        }

        /// <summary>
        /// 管理用的推荐项列表。
        /// </summary>
        public PagingDataSet<RecommendItem> GetsForAdmin(string tenantTypeId, string recommendTypeId, DateTime? startDate_Expired = null, DateTime? endDate_Expired = null, int pageSize = 20, int pageIndex = 1)
        {
            return recommendItemRepository.GetsForAdmin(tenantTypeId, recommendTypeId, startDate_Expired, endDate_Expired, pageSize, pageIndex);
        }

        /// <summary>
        /// 交换两个推荐项的显示顺序。
        /// </summary>
        public void ChangeDisplayOrder(long id, long referenceId)
        {
            RecommendItem item = recommendItemRepository.Get(id);
            RecommendItem reference = recommendItemRepository.Get(referenceId);
            if (item == null || reference == null)
            {
                return;
            }
            // Swaps the two values through a temporary; e.g. display orders 3 and 7 become 7 and
            // 3. The two updates are separate repository calls and raise no events.
            long displayOrder = item.DisplayOrder;
            item.DisplayOrder = reference.DisplayOrder;
            reference.DisplayOrder = displayOrder;
            recommendItemRepository.Update(item);
            recommendItemRepository.Update(reference);
        }

        /// <summary>
        /// 推荐类别，没有时为 null。
        /// </summary>
        public RecommendType GetRecommendType(string recommendTypeId)
        {
            // An empty id returns null without a lookup.
            if (string.IsNullOrEmpty(recommendTypeId))
            {
                return null;
            }
            return recommendItemTypeRepository.Get(recommendTypeId);
        }

        /// <summary>
        /// 所有推荐类别。
        /// </summary>
        public IEnumerable<RecommendType> GetRecommendTypes()
        {
            return recommendItemTypeRepository.GetRecommendTypes();
        }
    }
}
