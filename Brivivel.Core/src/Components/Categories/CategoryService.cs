/*
 * Manages categories and their item links, keeping the tree fields consistent and raising category
 * events. Create derives Path and Depth from the parent before inserting. Delete removes item
 * links, every descendant and then the category itself, while Move hands reparenting to the
 * repository, which rewrites descendant paths. Lists are read through the repository caches, with
 * UserId 0 standing for site-wide categories. The cleanup methods delete or reassign a user's
 * categories and fire one event per category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brivivel.Core.Components.Categories.Repositories;
using Brivivel.Core.Data;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.PetaPoco;
using Brivivel.Events;

namespace Brivivel.Core.Components.Categories
{
    public class CategoryService : IDeleteDataService
    {
        #region Property
        public ICategoryRepository categoryRepository { get; set; }
        public IItemInCategoryRepository itemInCategoryRepository { get; set; }
        public TenantTypeService tenantTypeService { get; set; }
        #endregion

        #region Function
        /// <summary>
        /// 创建分类
        /// </summary>
        public bool Create(Category category)
        {
            // A root gets Path "/" and Depth 0, while a child extends its parent's Path with the
            // parent Id. For example, a parent with Id 5, Path "/" and Depth 0 gives Path "/5/"
            // and Depth 1. The parent must exist, because its fields are read without a null
            // check.
            if (category.ParentId > 0)
            {
                var parent = Get(category.ParentId);
                category.Path = parent.Path + parent.Id + "/";
                category.Depth = parent.Depth + 1;
            }
            else
            {
                category.Path = "/";
                category.Depth = 0;
            }
            // A positive returned key counts as success; otherwise nothing else runs and false is
            // returned.
            var categoryId = System.Convert.ToInt64(categoryRepository.Insert(category));
            if (categoryId > 0)
            {
                // DisplayOrder starts equal to the new Id read back from the entity, and the write
                // through Update stores it.
                category.DisplayOrder = category.Id;
                Update(category);

                // Listeners receive an Update event followed by a Create event for the new
                // category.
                EventBus<Category>.Instance().OnAfter(category, new CommonEventArgs(EventOperationType.Instance().Update()));
                EventBus<Category>.Instance().OnAfter(category, new CommonEventArgs(EventOperationType.Instance().Create()));

                return true;
            }
            return false;
        }

        public void Delete(long categoryId)
        {
            var category = categoryRepository.Get(categoryId);
            if(category == null)
            {
                return;
            }
            Delete(category);
        }

        /// <summary>
        /// Descendants come from a Path prefix match, so all levels are removed, not just direct
        /// children. Each descendant gets its links cleared and its own Delete event before the
        /// category itself is removed.
        /// </summary>
        public void Delete(Category category)
        {
            //1.清除该分类里面的Item
            ClearItemsFromCategory(category.Id);
            //2.删除子分类
            var childCategories = categoryRepository.GetChildCategories(category.Id, true);
            if(childCategories != null && childCategories.Count()>0)
            {
                foreach(var childCategory in childCategories)
                {
                    categoryRepository.Delete(childCategory);
                    EventBus<Category>.Instance().OnAfter(childCategory, new CommonEventArgs(EventOperationType.Instance().Delete()));
                    //清除该分类里面的Item
                    ClearItemsFromCategory(childCategory.Id);
                }
            }
            //3.删除自己
            categoryRepository.Delete(category);

            EventBus<Category>.Instance().OnAfter(category, new CommonEventArgs(EventOperationType.Instance().Delete()));
        }

        /// <summary>
        /// 更改分类
        /// </summary>
        public void Update(Category category)
        {
            // Because ParentId is always reloaded from the stored row, Update cannot reparent a
            // category; Move is the route that changes ParentId, Path and Depth. The category must
            // already exist.
            category.ParentId = this.Get(category.Id).ParentId;//前端未实现修改时将ParentId置于category所以从数据库中获取
            categoryRepository.Update(category);

            EventBus<Category>.Instance().OnAfter(category, new CommonEventArgs(EventOperationType.Instance().Update()));
        }

        /// <summary>
        /// Only ParentId, Path and Depth of the moved subtree change; item links and DisplayOrder
        /// stay as they are.
        /// </summary>
        public void Move(long categoryId, long parentCategoryId)
        {
            categoryRepository.Move(categoryId, parentCategoryId);
        }

        /// <summary>
        /// 获取相应的分类
        /// </summary>
        public Category Get(long categoryId)
        {
            return categoryRepository.Get(categoryId);
        }

        public IEnumerable<Category> GetUserCategories(string tenantTypeId, long userId)
        {
            // Non-positive user ids yield null rather than an empty list, so callers must check
            // for null. Site categories are reached through GetSiteCategories, which uses UserId
            // 0.
            if (userId <= 0)
                return null;
            return categoryRepository.GetCategories(tenantTypeId, userId);
        }

        public IEnumerable<Category> GetSiteCategories(string tenantTypeId)
        {
            return categoryRepository.GetCategories(tenantTypeId, 0);
        }

        public IEnumerable<Category> GetUserRootCategories(long userId, string tenantTypeId)
        {
            if (userId <= 0)
                return null;
            return categoryRepository.GetRootCategories(tenantTypeId, userId);
        }

        public IEnumerable<Category> GetSiteRootCategories(string tenantTypeId)
        {
            return categoryRepository.GetRootCategories(tenantTypeId, 0);
        }


        /// <summary>
        /// 获取子分类
        /// </summary>
        /// <param name="includeDescendant">是否包含下级分类</param>
        public IEnumerable<Category> GetChildCategories(long parentId, bool includeDescendant = false)
        {
            // A parentId of 0 yields null here, even though the repository would treat it as the
            // whole tree.
            if (parentId <= 0)
                return null;
            return categoryRepository.GetChildCategories(parentId, includeDescendant);
        }

        public IEnumerable<Category> GetAncestorCategories(long categoryId)
        {
            return categoryRepository.GetAncestorCategories(categoryId);
        }

        /// <summary>
        /// 向分类(categoryId)里批量添加条目
        /// </summary>
        public void AddItemsToCategory(long categoryId, IEnumerable<long> itemIds)
        {
            // Nothing is inserted when the id list is null or empty, when the category id is
            // non-positive, or when the category does not exist. Non-positive item ids are skipped
            // one by one.
            if (itemIds == null || itemIds.Count() == 0 || categoryId <= 0)
            {
                return;
            }
            Category category = this.Get(categoryId);
            if (category == null)
            {
                return;
            }
            foreach (var itemId in itemIds)
            {
                if (itemId > 0)
                {
                    var itemInCategory = new ItemInCategory();
                    itemInCategory.CategoryId = categoryId;
                    itemInCategory.ItemId = itemId;
                    itemInCategoryRepository.Insert(itemInCategory);
                }
            }
        }

        /// <summary>
        /// 将条目(itemId)批量添加到分类里
        /// </summary>
        public void AddCategoriesToItem(long itemId, IEnumerable<long> categoryIds)
        {
            // Unlike AddItemsToCategory, the target categories are not looked up, so any positive
            // category id gets a link row.
            if (categoryIds == null || categoryIds.Count() == 0 || itemId <= 0)
            {
                return;
            }
            foreach (var categoryId in categoryIds)
            {
                if (categoryId > 0)
                {
                    var itemInCategory = new ItemInCategory();
                    itemInCategory.CategoryId = categoryId;
                    itemInCategory.ItemId = itemId;
                    itemInCategoryRepository.Insert(itemInCategory);
                }
            }
        }

        public void ClearCategoriesFromItem(long itemId, string tenantTypeId)
        {
            itemInCategoryRepository.ClearCategoriesFromItem(itemId, tenantTypeId);
        }

        public void ClearItemsFromCategory(long categoryId)
        {
            itemInCategoryRepository.ClearItemsFromCategory(categoryId);
        }

        public IEnumerable<long> GetItemsOfCategory(long categoryId)
        {
            return itemInCategoryRepository.GetItemsOfCategory(categoryId);
        }

        /// <summary>
        /// Only links whose category belongs to tenantTypeId are returned; those ids are then
        /// loaded as full Category entities.
        /// </summary>
        public IEnumerable<Category> GetCategoriesOfItem(long itemId, string tenantTypeId)
        {
            var categoryIds = itemInCategoryRepository.GetCategoryIdsOfItem(itemId, tenantTypeId);
            return categoryRepository.PopulateEntitiesByEntityIds(categoryIds);
        }

        #endregion

        #region 清理数据

        public void DeleteUselessData()
        {
            tenantTypeService.DeleteUselessData("Category");
        }

        /// <summary>
        /// A null tenant type means no tenant filter, so every category the user owns across tenant
        /// types is deleted row by row, each with a Delete event. Item links and the descendant
        /// cascade of Delete(Category) are not invoked.
        /// </summary>
        public void DeleteUserData(long userId)
        {
            //Delete by user
            var categories = categoryRepository.GetCategories(null, userId);
            foreach (var category in categories)
            {
                categoryRepository.Delete(category);
                EventBus<Category>.Instance().OnAfter(category, new CommonEventArgs(EventOperationType.Instance().Delete()));
            }
        }

        /// <summary>
        /// Only UserId changes, so ParentId, Path and Depth keep the tree shape intact under the
        /// new owner. Each update raises an Update event.
        /// </summary>
        public void TakeoverUserData(long fromUserId, long toUserId)
        {
            //Move categories to user
            var categories = categoryRepository.GetCategories(null, fromUserId);
            foreach (var category in categories)
            {
                category.UserId = toUserId;
                categoryRepository.Update(category);
                EventBus<Category>.Instance().OnAfter(category, new CommonEventArgs(EventOperationType.Instance().Update()));
            }
        }

        #endregion
    }
}
