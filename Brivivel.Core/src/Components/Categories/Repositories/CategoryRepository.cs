/*
 * Cached queries and tree maintenance over the Category table. Lists are cached under versioned
 * area prefixes (ParentId, UserId or Id), so bumping an area version invalidates every list keyed
 * on that value. Move rewrites ParentId, Depth and Path for a category and its whole subtree.
 * GetChildCategories with includeDescendant and GetAncestorCategories both work from the Path
 * encoding, and GetCategories returns a user's categories in tree order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brivivel.Caching;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Categories.Repositories
{
    public class CategoryRepository : Repository<Category>, ICategoryRepository
    {
        #region IRepository
        public void Move(long categoryId, long parentCategoryId)
        {
            var oCategory = this.Get(categoryId);
            var pCategory = this.Get(parentCategoryId);
            // Descendants are fetched before the category is updated because the Path prefix match
            // uses the old Path; after the update they could no longer be found this way.
            var childCategories = this.GetChildCategories(oCategory.Id, true);
            var oParentId = oCategory.ParentId;
            var oDepth = oCategory.Depth;
            var oPath = oCategory.Path;

            oCategory.ParentId = parentCategoryId;
            oCategory.Depth = pCategory.Depth + 1;
            // The new Path is the parent's Path plus the parent Id, the same rule Create uses.
            oCategory.Path = pCategory.Path + parentCategoryId + "/";
            this.Update(oCategory);
            foreach (var childCategory in childCategories)
            {
                // Each descendant keeps its depth offset below the moved node and its Path suffix
                // after the old prefix. For example, node 9 at Depth 1 with Path "/5/", moved
                // under root 3 (Path "/", Depth 0), becomes Path "/3/" at Depth 1. Its child with
                // Path "/5/9/" at Depth 2 becomes Depth 1 + 2 - 1 = 2 and Path "/3/" + "9/" =
                // "/3/9/".
                childCategory.Depth = oCategory.Depth + childCategory.Depth - oDepth;
                childCategory.Path = oCategory.Path + childCategory.Path.Substring(oPath.Length);
                this.Update(childCategory);
            }
            // Only the old parent's ParentId area is bumped, which drops the former parent's
            // cached direct-child lists.
            RealTimeCacheHelper.IncreaseAreaVersion("ParentId", oParentId);
        }

        public IEnumerable<Category> GetAncestorCategories(long categoryId)
        {
            var priKeyCacheKey = new StringBuilder(RealTimeCacheHelper.GetListCacheKeyPrefix(CacheVersionType.Area, "Id", categoryId));
            var cacheKey = priKeyCacheKey.AppendFormat("GetAncestorCategories::categoryId-{0};", categoryId).ToString();
            var results = cacheService.Get<IEnumerable<Category>>(cacheKey);
            if (results == null)
            {
                var category = this.Get(categoryId);
                // Path holds the ancestor ids from the root down, so trimming slashes and
                // splitting yields them; Path "/3/9/" gives ids 3 and 9. The category's own id is
                // not in its Path, so it is not returned, and ordering by Depth puts the root
                // first.
                var path = category.Path;
                var tempPath = path.Trim('/');
                var catIds = tempPath.Split('/');
                var sql = Sql.Builder.Where("Id in (@strIds)", new { strIds = catIds });
                sql.OrderBy("Depth");
                results = this.CreateDAO().Fetch<Category>(sql);
                cacheService.Add(cacheKey, results, CachingExpirationType.Stable);
            }
            return results;
        }

        public IEnumerable<Category> GetChildCategories(long parentId, bool includeDescendant = false)
        {
            var priKeyCacheKey = new StringBuilder(RealTimeCacheHelper.GetListCacheKeyPrefix(CacheVersionType.Area, "ParentId", parentId));
            var cacheKey = priKeyCacheKey.AppendFormat("GetChildCategories::includeDescendant-{0}", includeDescendant).ToString();
            // Descendant lists span many ParentId areas, so they are always read from the database.
            var results = includeDescendant ? null : cacheService.Get<IEnumerable<Category>>(cacheKey);
            if (results == null)
            {
                var sql = Sql.Builder;
                // Descendants are matched by Path prefix, so parent 5 with Path "/" gives the
                // pattern "/5/%". With parentId 0 the prefix is "/", which matches every category
                // in the table regardless of user or tenant type.
                if (includeDescendant)
                {
                    var Path = "/";
                    if (parentId > 0)
                    {
                        Path = this.Get(parentId).Path;
                        Path = Path + parentId + "/";
                    }
                    sql = Sql.Builder.Where("Path like @0", Path + "%");
                }
                else
                {
                    sql.Where("ParentId=@0", parentId);
                }
                sql.OrderBy("DisplayOrder ");
                results = this.CreateDAO().Fetch<Category>(sql);
                cacheService.Add(cacheKey, results, CachingExpirationType.Stable);
            }
            return results;
        }

        public IEnumerable<Category> GetRootCategories(string tenantTypeId, long userId)
        {
            var priKeyCacheKey = new StringBuilder(RealTimeCacheHelper.GetListCacheKeyPrefix(CacheVersionType.Area, "UserId", userId));
            var cacheKey = priKeyCacheKey.AppendFormat("GetRootCategories::tenantTypeId-{0}", tenantTypeId).ToString();
            var results = cacheService.Get<IEnumerable<Category>>(cacheKey);
            if (results == null)
            {
                // Roots are rows with ParentId 0; the tenant filter is added only for a non-empty
                // tenantTypeId.
                var sql0 = Sql.Builder.Where("ParentId=@0", 0);
                var sql = sql0.Where("UserId=@0", userId);
                if (!string.IsNullOrEmpty(tenantTypeId))
                {
                    sql.Where("TenantTypeId=@0", tenantTypeId);
                }
                sql.OrderBy("DisplayOrder ");
                results = this.CreateDAO().Fetch<Category>(sql);
                cacheService.Add(cacheKey, results, CachingExpirationType.Stable);
            }
            return results;
        }

        public IEnumerable<Category> GetCategories(string tenantTypeId, long userId)
        {
            var priKeyCacheKey = new StringBuilder(RealTimeCacheHelper.GetListCacheKeyPrefix(CacheVersionType.Area, "UserId", userId));
            var cacheKey = priKeyCacheKey.AppendFormat("GetUserCategories::tenantTypeId-{0}", tenantTypeId).ToString();
            var results = cacheService.Get<IEnumerable<Category>>(cacheKey);
            if (results == null)
            {
                var sql = Sql.Builder.Where("UserId=@0", userId);
                if (!string.IsNullOrEmpty(tenantTypeId))
                {
                    sql.Where("TenantTypeId=@0", tenantTypeId);
                }
                // Sorting by Depth puts roots before their descendants, but the returned order
                // comes from GetTreeCategories, and the cache holds that reordered list.
                sql.OrderBy("Depth asc, DisplayOrder asc");
                var categories = this.CreateDAO().Fetch<Category>(sql);
                results = GetTreeCategories(categories);
                cacheService.Add(cacheKey, results, CachingExpirationType.Stable);
            }
            return results;
        }
        #endregion

        #region Private
        /// <summary>
        /// Builds a depth-first pre-order walk: roots, and later each node's children, are pushed
        /// in descending DisplayOrder so the lowest pops first. For example, roots A (order 1) and
        /// B (order 2), with C (order 3) under A, come out as A, C, B. Each emitted node is removed
        /// from the input list, and rows with Depth above 0 whose parent is absent from the list
        /// are never emitted.
        /// </summary>
        private IEnumerable<Category> GetTreeCategories(List<Category> categories)
        {
            var stack = new Stack<Category>(from n in categories
                          where n.Depth == 0
                          orderby n.DisplayOrder descending
                          select n);
            IList<Category> tempCategories = new List<Category>();

            while (stack.Count > 0)
            {
                var category = stack.Pop();
                tempCategories.Add(category);
                categories.Remove(category);
                var cats = from n in categories where n.ParentId == category.Id orderby n.DisplayOrder descending select n;
                if (cats.Count() > 0)
                {
                    foreach (var cat in cats)
                    {
                        stack.Push(cat);
                    }
                }
            }
            return tempCategories;
        }
        #endregion
    }
}
