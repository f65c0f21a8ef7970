/*
 * Reads tags from the Tag table, either straight through SQL queries or through a cache that sits
 * in front of the tree lookups. The child, parent, sibling and subtree lookups first build a cache
 * key from RealTimeCacheHelper's area-versioned list prefix plus a suffix. They then query the
 * database only when the cached list is missing or empty, and store what they fetch. Tree shape
 * comes from two columns: ParentId links a tag to its direct parent, and Path stores the ancestor
 * ids between slashes, so a tag under 3 and then 5 has the Path "/3/5/".
 */
using Brivivel.Caching;
using Brivivel.Core.Data;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.Tags.Repositories
{
    public class TagRepository : Repository<Tag>, ITagRepository
    {
        /// <summary>
        /// Builds an optional-filter query over all tags and returns one page of results; a null or
        /// empty argument leaves its filter out, so passing both as null pages through every tag.
        /// </summary>
        public PagingDataSet<Tag> Gets(string keyWords, string tenantTypeId, int pageSize, int pageIndex)
        {
            var sql = Sql.Builder.Select("*").From("Tag");
            if (!string.IsNullOrEmpty(keyWords))
            {
                // The wildcard is appended only at the end, so this is a prefix match: "ca" finds
                // "cat" and "car" but not "scar".
                sql.Where("TagName like @0", keyWords + "%");
            }
            if (!string.IsNullOrEmpty(tenantTypeId))
            {
                sql.Where("TenantTypeId = @0", tenantTypeId);
            }
            var resultSets = this.GetPagingEntities(pageSize, pageIndex, sql);
            return resultSets;
        }

        public IEnumerable<Tag> GetChildTags(long tagId)
        {
            var stringBuilder = new StringBuilder();
            // Keyed by the parent id, with a ":ChildTags" suffix that keeps this list apart from
            // the other list kinds built from the same prefix helper.
            stringBuilder.Append(RealTimeCacheHelper.GetListCacheKeyPrefix(CacheVersionType.AreaVersion, "ParentId", tagId));
            stringBuilder.Append(":ChildTags");
            var results = cacheService.Get<IEnumerable<Tag>>(stringBuilder.ToString());
            // An empty cached list counts as a miss, so a tag with no children is queried again on
            // every call.
            if (results == null || results.Count() == 0)
            {
                var sql = Sql.Builder.Select("*").From("Tag");
                sql.Where("ParentId = @0", tagId);
                sql.OrderBy("DisplayOrder asc");
                // Children come back in ascending DisplayOrder.
                results = CreateDAO().Fetch<Tag>(sql);
                cacheService.Set(stringBuilder.ToString(), results, CachingExpirationType.UsualObjectCollection);
            }
            return results;
        }

        public IEnumerable<Tag> GetParentTags(long tagId)
        {
            var stringBuilder = new StringBuilder();
            // Keyed by the tag's own id; the ":ParentTags" suffix separates it from the tree
            // cache, which uses the same "Id" prefix.
            stringBuilder.Append(RealTimeCacheHelper.GetListCacheKeyPrefix(CacheVersionType.AreaVersion, "Id", tagId));
            stringBuilder.Append(":ParentTags");
            var results = cacheService.Get<IEnumerable<Tag>>(stringBuilder.ToString());
            if (results == null || results.Count() == 0)
            {
                var tag = this.Get(tagId);
                // The ancestor ids come from Path rather than from walking ParentId: "/3/5/"
                // splits into "3" and "5", and RemoveEmptyEntries drops the empty pieces around
                // the slashes.
                var parentIds = tag.Path.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                // A top-level tag has the Path "/", which yields no ids; the empty list is
                // returned before anything is cached.
                if (parentIds.Length == 0)
                {
                    return new List<Tag>();
                }
                var sql = Sql.Builder.Select("*").From("Tag");
                sql.Where("Id in (@parentIds)", new { parentIds = parentIds });
                // Sorting by Depth puts the root first and the direct parent last.
                sql.OrderBy("Depth");
                results = CreateDAO().Fetch<Tag>(sql);
                cacheService.Add(stringBuilder.ToString(), results, CachingExpirationType.UsualObjectCollection);
            }
            return results;
        }

        public IEnumerable<Tag> GetBrotherTags(long tagId)
        {
            var stringBuilder = new StringBuilder();
            // Siblings are cached under a "tagId" prefix with a ":BrotherTags" suffix.
            stringBuilder.Append(RealTimeCacheHelper.GetListCacheKeyPrefix(CacheVersionType.AreaVersion, "tagId", tagId));
            stringBuilder.Append(":BrotherTags");
            var results = cacheService.Get<IEnumerable<Tag>>(stringBuilder.ToString());
            if (results == null || results.Count() == 0)
            {
                var tag = this.Get(tagId);
                var sql = Sql.Builder.Select("*").From("Tag");
                // Siblings share the tag's ParentId and exclude the tag itself; only tags with
                // both TenantTypeId and OwnerId null are returned.
                sql.Where("ParentId = @0 and Id <> @1 and TenantTypeId is NULL and OwnerId is NULL", tag.ParentId, tag.Id);
                sql.OrderBy("DisplayOrder asc");
                results = CreateDAO().Fetch<Tag>(sql);
                cacheService.Add(stringBuilder.ToString(), results, CachingExpirationType.UsualObjectCollection);
            }
            return results;
        }

        /// <summary>
        /// 获取标签树
        /// 深度优先，
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="includeSelf"></param>
        /// <returns></returns>
        public IEnumerable<Tag> GetTagTree(long tagId, bool includeSelf)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.Append(RealTimeCacheHelper.GetListCacheKeyPrefix(CacheVersionType.AreaVersion, "Id", tagId));
            stringBuilder.Append(":TagTree");
            // The cached value is cast with as, so a cached collection that is not a List<Tag>
            // also counts as a miss and is rebuilt.
            var results = cacheService.Get<IEnumerable<Tag>>(stringBuilder.ToString()) as List<Tag>;
            if (results == null || results.Count() == 0)
            {
                results = new List<Tag>();
                // Every tag is loaded into memory once, and the tree is assembled from this list;
                // nothing is queried per node.
                var tags = this.GetAll().ToList();
                //获取根节点
                IEnumerable<Tag> tempResults = new List<Tag>();
                // With includeSelf the single root is the tag itself; otherwise the roots are its
                // direct children. Passing 0 without includeSelf therefore starts from all tags
                // whose ParentId is 0.
                if (includeSelf)
                {
                    tempResults = tags.Where(n => n.Id == tagId).OrderByDescending(n => n.DisplayOrder);
                }
                else
                {
                    tempResults = tags.Where(n => n.ParentId == tagId).OrderByDescending(n => n.DisplayOrder);
                }
                if (tempResults == null || tempResults.Count() == 0)
                {
                    // When no root matches, this returns null rather than an empty list, and
                    // nothing is cached.
                    return null;
                }
                // Stack<T> pushes the roots in the order they are enumerated, so the one with the
                // lowest DisplayOrder ends up on top. For roots A (order 2) and B (order 1), where
                // A has a child C, the pops give B, A, C: a depth-first walk in ascending
                // DisplayOrder.
                var stack = new Stack<Tag>(tempResults);
                // Each tag is removed once it has been queued, so no tag is visited twice.
                // OrderByDescending buffers the whole source before yielding anything, so these
                // removals do not disturb the enumeration.
                foreach (var tempResult in tempResults)
                {
                    tags.Remove(tempResult);
                }
                while (stack.Count() > 0)
                {
                    var tag = stack.Pop();
                    results.Add(tag);
                    // The children of the tag just popped are pushed in descending order, so they
                    // are popped in ascending order directly after their parent.
                    var resultsByParentId = tags.Where(n => n.ParentId == tag.Id).OrderByDescending(n => n.DisplayOrder);
                    foreach (var result in resultsByParentId)
                    {
                        stack.Push(result);
                        tags.Remove(result);
                    }
                }
                cacheService.Add(stringBuilder.ToString(), results, CachingExpirationType.UsualObjectCollection);
            }
            return results;
        }

        /// <summary>
        /// 根据标签名获取标签
        /// </summary>
        /// <param name="tagName"></param>
        /// <param name="ownerId"></param>
        /// <param name="tenantTypeId"></param>
        /// <returns></returns>
        public Tag Get(string tagName, long? ownerId, string tenantTypeId)
        {
            // The name must match exactly. With an ownerId, both OwnerId and TenantTypeId must
            // also match; without one, tenantTypeId is ignored and only tags with no owner are
            // searched.
            var sql = Sql.Builder.Where("tagName = @0", tagName);
            if (ownerId.HasValue)
            {
                sql.Where("OwnerId = @0 and TenantTypeId = @1", ownerId, tenantTypeId);
            }
            else
            {
                sql.Where("OwnerId is null");
            }
            return base.CreateDAO().FirstOrDefault<Tag>(sql);
        }

        /// <summary>
        /// 获取话题
        /// </summary>
        /// <param name="ownerId"></param>
        /// <param name="tenantTypeId"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public PagingDataSet<Tag> GetTopics(long ownerId, string tenantTypeId, int pageSize, int pageIndex)
        {
            // Lists the tags of one owner within one tenant type, newest first, one page at a
            // time.
            var sql = Sql.Builder.Select("*").From("Tag").Where("OwnerId = @0 and TenantTypeId = @1", ownerId, tenantTypeId).OrderBy("DateCreated desc");
            return GetPagingEntities(pageSize, pageIndex, sql);
        }
    }
}
