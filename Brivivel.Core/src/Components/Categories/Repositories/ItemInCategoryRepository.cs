/*
 * Maintains and caches item-to-category links. Reads are cached under CategoryId or ItemId area
 * prefixes. Each clear operation collects the ids on the other side of the links before deleting,
 * then bumps the area versions of both sides so those cached lists are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brivivel.Caching;
using Brivivel.Database.Repositories;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Categories.Repositories
{
    public class ItemInCategoryRepository : Repository<ItemInCategory>, IItemInCategoryRepository
    {
        #region IRepository
        public void ClearItemsFromCategory(long categoryId)
        {
            // Item ids are read before the delete because afterwards the links naming them are
            // gone. Their ItemId areas are bumped only when at least one row was deleted.
            var ItemIds = this.GetItemsOfCategory(categoryId);
            var sql = Sql.Builder.Append("delete from ItemInCategory where CategoryId=@0", categoryId);
            var result = this.CreateDAO().Execute(sql);
            if (result > 0)
            {
                RealTimeCacheHelper.IncreaseAreaVersion("CategoryId", categoryId);
                if (ItemIds != null && ItemIds.Count() > 0)
                {
                    foreach (var ItemId in ItemIds)
                    {
                        RealTimeCacheHelper.IncreaseAreaVersion("ItemId", ItemId);
                    }
                }
            }
        }

        public void ClearCategoriesFromItem(long itemId, string tenantTypeId)
        {
            // Category ids are collected first with the same tenant filter, so only the areas of
            // categories that lose a link are bumped.
            var categoryIds = this.GetCategoryIdsOfItem(itemId, tenantTypeId);
            // The subquery limits deletion to links whose category has the given tenant type, so
            // the item's links under other tenant types survive.
            var sql = Sql.Builder.Append(@"delete from ItemInCategory
                            where Id in (
                                select ItemInCategory.Id from ItemInCategory
                                    inner Join Category C on ItemInCategory.CategoryId = C.Id
                                        where ItemInCategory.ItemId=@0 and C.TenantTypeId=@1)", itemId, tenantTypeId);
            var result = this.CreateDAO().Execute(sql);
            if (result > 0)
            {
                RealTimeCacheHelper.IncreaseAreaVersion("ItemId", itemId);
                if (categoryIds != null && categoryIds.Count() > 0)
                {
                    foreach (var categoryId in categoryIds)
                    {
                        RealTimeCacheHelper.IncreaseAreaVersion("CategoryId", categoryId);
                    }
                }
            }
        }

        public IEnumerable<long> GetItemsOfCategory(long categoryId)
        {
            // Keyed under the CategoryId area, so the version bump in ClearItemsFromCategory
            // invalidates this list.
            var priKeyCacheKey = RealTimeCacheHelper.GetListCacheKeyPrefix(CacheVersionType.Area, "CategoryId", categoryId);
            var cacheKey = priKeyCacheKey + "GetItemsOfCategory";
            var results = cacheService.Get<IEnumerable<long>>(cacheKey.ToString());
            if (results == null)
            {
                var sql = Sql.Builder.Select("ItemId").From("ItemInCategory").Where("CategoryId = @0", categoryId);
                results = this.CreateDAO().Fetch<long>(sql);
                cacheService.Add(cacheKey.ToString(), results, CachingExpirationType.Stable);
            }
            return results;
        }

        public IEnumerable<long> GetCategoryIdsOfItem(long itemId, string tenantTypeId)
        {
            var priKeyCacheKey = new StringBuilder(RealTimeCacheHelper.GetListCacheKeyPrefix(CacheVersionType.Area, "ItemId", itemId));
            // The key carries both the item id and the tenant type, so each tenant type has its
            // own cached list within the item's ItemId area.
            var cacheKey = priKeyCacheKey.AppendFormat("GetCategoriesOfItem::item-{0};tenantTypeId-{1};", itemId, tenantTypeId).ToString();
            var results = cacheService.Get<IEnumerable<long>>(cacheKey);
            if (results == null)
            {
                var sql = Sql.Builder.Select("ItemInCategory.CategoryId").From("ItemInCategory")
                    .InnerJoin("Category").On("ItemInCategory.CategoryId = Category.Id")
                    .Where("ItemInCategory.ItemId = @0", itemId)
                    .Where("Category.TenantTypeId=@0", tenantTypeId);
                results = this.CreateDAO().Fetch<long>(sql);
                cacheService.Add(cacheKey, results, CachingExpirationType.Stable);
            }
            return results;
        }
        #endregion
    }
}
