/*
 * Reads the knowledge-base tree and caches most of the results. A node's Path holds the
 * slash-separated ids of its ancestors, and Depth 0 marks an owner's top-level node. GetChildKBs
 * and GetAncestorKBs query by Path prefix or by an id list, and GetKBTree puts the descendant list
 * in order in memory. Cache keys embed versions from RealTimeCacheHelper, so when a version
 * changes, later calls miss the older entries and reload from the database.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brivivel.Caching;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.KnowledgeManagement.Repositories
{
    public class KnowledgeBaseRepository : Repository<KnowledgeBase>, IKnowledgeBaseRepository
    {
        public KnowledgeBase GetOwnerKB(long ownerId, string tenantTypeId)
        {
            // The key combines owner, tenant type and the owner's area version, so one owner can
            // have a root per tenant type, and a version change leaves old entries unread.
            string cacheKey = string.Format("GetOwnerKB::ownerId:{0}-tenantTypeId:{1}-version:{2}", ownerId, tenantTypeId, RealTimeCacheHelper.GetAreaVersion("OwnerId", ownerId));
            var data = cacheService.Get<KnowledgeBase>(cacheKey);
            if (data == null)
            {
                // Only this owner's Depth 0 node for the tenant type is wanted; FirstOrDefault
                // yields null when there is none.
                var sql = Sql.Builder.Where("Depth=0").Where("OwnerId=@0", ownerId).Where("TenantTypeId=@0", tenantTypeId);
                data = CreateDAO().FirstOrDefault<KnowledgeBase>(sql);
                cacheService.Add(cacheKey, data, CachingExpirationType.UsualSingleObject);
            }
            return data;
        }

        public IEnumerable<KnowledgeBase> GetChildKBs(long kbId, bool includeDescendant = false)
        {
            StringBuilder cacheKeyBuilder = new StringBuilder(RealTimeCacheHelper.GetListCacheKeyPrefix(CacheVersionType.Item, "ParentId", kbId));

            // The prefix comes from the ParentId list version of kbId, and the suffix keeps
            // direct-child and descendant results under separate keys.
            string cacheKey = cacheKeyBuilder.AppendFormat("GetChildKBs::includeDescendant-{0}", includeDescendant).ToString();
            // Descendant lists span many ParentId versions, so they are always read from the database.
            var data = includeDescendant ? null : cacheService.Get<IEnumerable<KnowledgeBase>>(cacheKey);
            if (data == null)
            {
                Sql sql = new Sql();
                if (includeDescendant)
                {
                    // Descendants share the prefix of this node's Path plus its own id: for Path
                    // "/1/5/" and kbId 9 the pattern is "/1/5/9/%", which matches children and
                    // every deeper level.
                    var kb = Get(kbId);
                    string path = kb.Path;
                    path += kbId + "/";
                    sql.Where("Path like @0", path + "%");
                }
                else
                {
                    sql.Where("ParentId=@0", kbId);
                }
                data = CreateDAO().Fetch<KnowledgeBase>(sql);
                cacheService.Add(cacheKey, data, CachingExpirationType.SingleObject);
            }
            return data;
        }

        public IEnumerable<KnowledgeBase> GetAncestorKBs(long kbId)
        {
            StringBuilder cacheKeyBuilder = new StringBuilder(RealTimeCacheHelper.GetListCacheKeyPrefix(CacheVersionType.Item, "Id", kbId));
            string cacheKey = cacheKeyBuilder.AppendFormat("GetAncestorKBs::kbId-{0};", kbId).ToString();
            var data = cacheService.Get<IEnumerable<KnowledgeBase>>(cacheKey);
            if (data == null)
            {
                // The ancestors are the ids listed in this node's Path: "/1/5/" trims to "1/5" and
                // splits into 1 and 5, which are fetched together and ordered root first by Depth.
                var kb = Get(kbId);
                string path = kb.Path;
                string strTrim = path.Trim('/');
                string[] strIds = strTrim.Split('/');
                var sql = Sql.Builder.Where("Id in (@strIds)", new { strIds = strIds })
                    .OrderBy("Depth");
                data = CreateDAO().Fetch<KnowledgeBase>(sql);
                cacheService.Add(cacheKey, data, CachingExpirationType.SingleObject);
            }
            return data;
        }

        public IEnumerable<KnowledgeBase> GetKBTree(long kbId)
        {
            StringBuilder cacheKeyBuilder = new StringBuilder(RealTimeCacheHelper.GetListCacheKeyPrefix(CacheVersionType.Item, "ParentId", kbId));
            string cacheKey = cacheKeyBuilder.AppendFormat("GetKBTree::kbId-{0};", kbId).ToString();
            // The tree spans many ParentId versions, so it is always read from the database.
            List<KnowledgeBase> data = null;
            if (data == null)
            {
                data = new List<KnowledgeBase>();
                // All descendants are loaded in one query and then attached to their parents in
                // memory below.
                List<KnowledgeBase> childKBs = GetChildKBs(kbId, true).ToList();
                
                // Depth-first walk from the root: each popped node is emitted, then its children
                // are pushed in name order, so the last-named child is popped first. With children
                // A and B the output runs root, B and its subtree, then A and its subtree.
                Stack<KnowledgeBase> kbStack = new Stack<KnowledgeBase>();
                KnowledgeBase _kbRoot = Get(kbId);
                kbStack.Push(_kbRoot);
                while (kbStack.Count > 0)
                {
                    var _kb = kbStack.Pop();
                    data.Add(_kb);
                    var childs = childKBs.Where(n => n.ParentId == _kb.Id).OrderBy(n => n.Name);
                    foreach (var c in childs)
                    {
                        kbStack.Push(c);
                        // Each node has one ParentId, so it matches only once; removing it shrinks
                        // the list that later Where calls scan.
                        childKBs.Remove(c);
                    }
                }
                cacheService.Set(cacheKey, data, CachingExpirationType.SingleObject);
            }
            return data;
        }

        public IEnumerable<long> GetUserKBIds()
        {
            // Ids of every knowledge base whose tenant type is User, read straight from the
            // database without caching.
            Sql sql = Sql.Builder
                .Select("id")
                .From("KnowledgeBase")
                .Where("TenantTypeId=@0", TenantTypeIds.Instance().User());
            return CreateDAO().Fetch<long>(sql);
        }
    }
}
