/*
 * A thin service over two repositories that keeps advertisements, their placements and their order
 * consistent. Writes stamp LastModified in UTC. Create and update write the ad first and then
 * replace its position links, so the ad's Id must exist before SetPositions runs. Most reads pass
 * straight through to the repositories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brivivel.Core.Components.Advertisements.Repositories;
using Brivivel.Database.Paging;

namespace Brivivel.Core.Components.Advertisements
{
    /// <summary>
    /// 广告服务：广告的增删改查、投放的广告位、显示顺序与启用状态，广告位的读取。
    /// </summary>
    public class AdvertisingService
    {
        /// <summary>
        /// Both repositories are set through public properties rather than a constructor. Any
        /// method called before they are assigned throws NullReferenceException.
        /// </summary>
        public IAdvertisingRepository advertisingRepository { get; set; }

        public IAdvertisingPositionRepository advertisingPositionRepository { get; set; }

        /// <summary>
        /// 创建广告并投放到广告位。
        /// </summary>
        public bool CreateAdvertising(Advertising advertising, IEnumerable<string> positionIds)
        {
            // These values overwrite whatever the caller set, so a passed-in creation date is not
            // kept.
            advertising.DateCreated = DateTime.UtcNow;
            advertising.LastModified = DateTime.UtcNow;
            // AdvertisingRepository.Insert also saves DisplayOrder equal to the new Id, so a new
            // ad sorts last.
            advertisingRepository.Insert(advertising);
            // An Id of 0 or less means no key came back from the insert, so no position links are
            // written and false is returned.
            if (advertising.Id <= 0)
            {
                return false;
            }
            // The ad's links are replaced by the given ids, with null or empty ids and duplicates
            // skipped.
            advertisingRepository.SetPositions(advertising.Id, positionIds);
            return true;
        }

        /// <summary>
        /// 保存广告并重设它投放的广告位。
        /// </summary>
        public void UpdateAdvertising(Advertising advertising, IEnumerable<string> positionIds)
        {
            advertising.LastModified = DateTime.UtcNow;
            advertisingRepository.Update(advertising);
            // Position links are always replaced, so passing null or an empty set removes the ad
            // from every position.
            advertisingRepository.SetPositions(advertising.Id, positionIds);
        }

        /// <summary>
        /// 删除广告（及其投放）。
        /// </summary>
        public void DeleteAdvertising(long advertisingId)
        {
            // An unknown id does nothing. The repository's Delete removes the link rows before the
            // ad row.
            Advertising advertising = advertisingRepository.Get(advertisingId);
            if (advertising != null)
            {
                advertisingRepository.Delete(advertising);
            }
        }

        /// <summary>
        /// 广告，没有时为 null。
        /// </summary>
        public Advertising GetAdvertising(long advertisingId)
        {
            return advertisingRepository.Get(advertisingId);
        }

        /// <summary>
        /// 广告位里的广告。
        /// </summary>
        public IEnumerable<Advertising> GetAdvertisingsByPositionId(string positionId, bool? isEnable = null)
        {
            return advertisingPositionRepository.GetAdvertisingsByPositionId(positionId, isEnable);
        }

        /// <summary>
        /// 管理用的广告列表。
        /// </summary>
        public PagingDataSet<Advertising> GetAdvertisingsForAdmin(string presentAreaKey, string positionId, DateTime? startDate, DateTime? endDate, bool? isExpired, bool? isEnable, int pageSize = 20, int pageIndex = 1)
        {
            return advertisingRepository.GetAdvertisingsForAdmin(presentAreaKey, positionId, startDate, endDate, isExpired, isEnable, pageSize, pageIndex);
        }

        /// <summary>
        /// 广告位，没有时为 null。
        /// </summary>
        public AdvertisingPosition GetPosition(string positionId)
        {
            // Null or empty ids return null without a query.
            if (string.IsNullOrEmpty(positionId))
            {
                return null;
            }
            return advertisingPositionRepository.Get(positionId);
        }

        /// <summary>
        /// 广告投放的广告位。
        /// </summary>
        public IEnumerable<AdvertisingPosition> GetPositionsByAdvertisingId(long advertisingId)
        {
            // The id query runs here, and ToList materializes it before the ids are handed on.
            return advertisingPositionRepository.PopulateEntitiesByEntityIds(advertisingRepository.GetPositionIds(advertisingId).ToList());
        }

        /// <summary>
        /// 管理用的广告位列表。
        /// </summary>
        public IEnumerable<AdvertisingPosition> GetPositionsForAdmin(string presentAreaKey = null, int height = 0, int width = 0, bool? isEnable = null)
        {
            return advertisingPositionRepository.GetPositionsForAdmin(presentAreaKey, height, width, isEnable);
        }

        /// <summary>
        /// 设置广告是否启用。
        /// </summary>
        public void SetAdvertisingStatus(long advertisingId, bool isEnable)
        {
            // A write happens only when the status really changes, so LastModified stays as it was
            // on a no-op call.
            Advertising advertising = advertisingRepository.Get(advertisingId);
            if (advertising != null && advertising.IsEnable != isEnable)
            {
                advertising.IsEnable = isEnable;
                advertising.LastModified = DateTime.UtcNow;
                advertisingRepository.Update(advertising);
            }
        }

        /// <summary>
        /// 交换两个广告的显示顺序。
        /// </summary>
        public void ChangeDisplayOrder(long id, long referenceId)
        {
            Advertising advertising = advertisingRepository.Get(id);
            Advertising reference = advertisingRepository.Get(referenceId);
            if (advertising == null || reference == null)
            {
                return;
            }
            // Example: ad A has order 5 and B has 9; afterwards A has 9 and B has 5. Nothing
            // happens if either id is missing, and passing the same id twice leaves the order as
            // it was.
            long displayOrder = advertising.DisplayOrder;
            advertising.DisplayOrder = reference.DisplayOrder;
            reference.DisplayOrder = displayOrder;
            advertisingRepository.Update(advertising);
            advertisingRepository.Update(reference);
        }
    }
}
