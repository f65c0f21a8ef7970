/*
 * Applies point items to owners and manages point categories and items. AddUserPoint looks up the
 * item and clips each positive amount to its category's remaining daily quota. It then writes the
 * results as owner data, updates the reputation count and the system trade-point total, and
 * inserts a PointRecord. Later quota checks sum these records, so the record for each counted
 * change must be written. Team points go straight to owner data, with no quota, count or record.
 * ownerDataService and countService are properties that must be set before points are added.
 */
using System.Collections.Generic;
using System.Linq;
using Brivivel.Core.Components.Counting;
using Brivivel.Core.Components.OwnerDatas;
using Brivivel.Core.Components.Points.Models;
using Brivivel.Core.Components.Points.Repositories;
using Brivivel.Core.Components.SystemDatas;
using Brivivel.Core.Components.SystemDatas.Repositories;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Points
{
    /// <summary>
    /// 积分服务：按积分项目给用户、团队加减积分（记在拥有者数据里），管理积分分类和积分项目。
    /// </summary>
    public class PointService
    {
        private IPointItemRepository pointItemRepository = new PointItemRepository();
        /// <summary>
        /// Kept as the concrete type; it supplies GetTodayIncome for the quota checks and stores
        /// each new record.
        /// </summary>
        private PointRecordRepository pointRecordRepository = new PointRecordRepository();
        private IRepository<PointCategory> pointCategoryRepository = new Repository<PointCategory>();
        private ISystemDataRepository systemDataRepository = new SystemDataRepository();

        public OwnerDataService ownerDataService { get; set; }

        public CountService countService { get; set; }

        /// <summary>
        /// 按积分项目给用户加（或减）积分，并记下积分记录。
        /// 收入受积分分类的每日限额（QuotaPerDay，大于 0 时）限制。
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="pointItemKey">积分项目Key</param>
        /// <param name="description">积分记录的描述</param>
        public void AddUserPoint(long userId, string pointItemKey, string description)
        {
            PointItem pointItem = GetPointItem(pointItemKey);
            // An unknown item or a user id of 0 or less does nothing, so this method never writes
            // a record with UserId 0.
            if (pointItem == null || userId <= 0)
            {
                return;
            }
            PointCategoryKeys keys = PointCategoryKeys.Instance();
            // Each kind is clipped separately against its own category; e.g. an item worth 10
            // experience, a quota of 50 and 45 earned today gives 5.
            int experiencePoints = LimitByQuota(userId, keys.ExperiencePoints(), pointItem.ExperiencePoints);
            int reputationPoints = LimitByQuota(userId, keys.ReputationPoints(), pointItem.ReputationPoints);
            int tradePoints = LimitByQuota(userId, keys.TradePoints(), pointItem.TradePoints);
            // All three amounts being zero means the item is worth nothing or every quota is used
            // up. In that case nothing is written, not even a record.
            if (experiencePoints == 0 && reputationPoints == 0 && tradePoints == 0)
            {
                return;
            }

            string userTenantTypeId = TenantTypeIds.Instance().User();
            // AddLong ignores zero values, so a kind clipped to 0 leaves its owner data untouched.
            ownerDataService.AddLong(userId, userTenantTypeId, OwnerDataKeys.Instance().ExperiencePoints(), experiencePoints);
            ownerDataService.AddLong(userId, userTenantTypeId, OwnerDataKeys.Instance().ReputationPoints(), reputationPoints);
            ownerDataService.AddLong(userId, userTenantTypeId, OwnerDataKeys.Instance().TradePoints(), tradePoints);
            if (reputationPoints != 0)
            {
                // Reputation is also kept as a count in CountService, under the same user tenant
                // type.
                countService.ChangeCount(userTenantTypeId, userId, CountTypes.Instance().ReputationPointCount(), reputationPoints);
            }
            if (tradePoints != 0)
            {
                // 系统发放（或收回）的交易积分
                systemDataRepository.AddLong(SystemDataKeys.Instance().TradePoints(), tradePoints);
            }

            PointRecord pointRecord = PointRecord.New();
            pointRecord.UserId = userId;
            // Falls back to the key when the item has no name.
            pointRecord.PointItemName = pointItem.ItemName ?? pointItem.ItemKey;
            pointRecord.Description = description ?? string.Empty;
            pointRecord.ExperiencePoints = experiencePoints;
            pointRecord.ReputationPoints = reputationPoints;
            pointRecord.TradePoints = tradePoints;
            // IsIncome goes by the net sum. For example, +5 experience and -8 trade gives -3, so
            // the record is stored as spending. GetTodayIncome, which sums only income rows, then
            // leaves this record's +5 experience out.
            pointRecord.IsIncome = experiencePoints + reputationPoints + tradePoints > 0;
            // Inserted last, after the owner data changes, so its amounts are the clipped ones
            // that were actually applied.
            pointRecordRepository.Insert(pointRecord);
        }

        /// <summary>
        /// 按积分项目给团队（群组、项目……）加（或减）积分。
        /// </summary>
        /// <param name="teamId">团队ID</param>
        /// <param name="tenantTypeId">团队的租户类型ID</param>
        /// <param name="pointItemKey">积分项目Key</param>
        public void AddTeamPoint(long teamId, string tenantTypeId, string pointItemKey)
        {
            // No user-style id check, quota, count or record here. AddLong still skips zero
            // amounts and empty keys.
            PointItem pointItem = GetPointItem(pointItemKey);
            if (pointItem == null)
            {
                return;
            }
            ownerDataService.AddLong(teamId, tenantTypeId, OwnerDataKeys.Instance().ExperiencePoints(), pointItem.ExperiencePoints);
            ownerDataService.AddLong(teamId, tenantTypeId, OwnerDataKeys.Instance().ReputationPoints(), pointItem.ReputationPoints);
            ownerDataService.AddLong(teamId, tenantTypeId, OwnerDataKeys.Instance().TradePoints(), pointItem.TradePoints);
        }

        /// <summary>
        /// 所有积分分类，按 DisplayOrder 排序。
        /// </summary>
        public IEnumerable<PointCategory> GetPointCategories()
        {
            return pointCategoryRepository.GetAll("DisplayOrder");
        }

        /// <summary>
        /// 积分分类，没有时为 null。
        /// </summary>
        public PointCategory GetPointCategory(string categoryKey)
        {
            if (string.IsNullOrEmpty(categoryKey))
            {
                return null;
            }
            // An empty key returns null without a lookup.
            return pointCategoryRepository.Get(categoryKey);
        }

        /// <summary>
        /// 保存积分分类（null 时不做什么）。
        /// </summary>
        public void UpdatePointCategory(PointCategory pointCategory)
        {
            if (pointCategory != null)
            {
                pointCategoryRepository.Update(pointCategory);
            }
        }

        /// <summary>
        /// 积分项目，没有时为 null。
        /// </summary>
        public PointItem GetPointItem(string itemKey)
        {
            if (string.IsNullOrEmpty(itemKey))
            {
                return null;
            }
            // An empty key returns null without a lookup. AddUserPoint and AddTeamPoint treat that
            // null as "do nothing".
            return pointItemRepository.Get(itemKey);
        }

        /// <summary>
        /// 所有积分项目，按 DisplayOrder 排序。
        /// </summary>
        public IEnumerable<PointItem> GetPointItems()
        {
            return pointItemRepository.GetPointItems(null);
        }

        /// <summary>
        /// 保存积分项目（null 时不做什么）。
        /// </summary>
        public void UpdatePointItem(PointItem pointItem)
        {
            if (pointItem != null)
            {
                pointItemRepository.Update(pointItem);
            }
        }

        /// <summary>
        /// 收入积分不超过分类的每日限额（QuotaPerDay 大于 0 时）；支出不受限。
        /// </summary>
        private int LimitByQuota(long userId, string categoryKey, int points)
        {
            // Zero and negative amounts return unchanged, so deductions always apply in full.
            if (points <= 0)
            {
                return points;
            }
            PointCategory category = GetPointCategory(categoryKey);
            // A missing category or a QuotaPerDay of 0 or less means no limit.
            if (category == null || category.QuotaPerDay <= 0)
            {
                return points;
            }
            // left is the quota minus today's income. For example, quota 20, earned 18 and points
            // 5 gives 2; earned 25 gives -5, which clips to 0.
            int left = category.QuotaPerDay - pointRecordRepository.GetTodayIncome(userId, categoryKey);
            return left <= 0 ? 0 : System.Math.Min(points, left);
        }
    }
}
