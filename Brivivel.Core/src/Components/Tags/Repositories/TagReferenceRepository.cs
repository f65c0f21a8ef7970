/*
 * Stores and queries links between tags and referenced objects in the TagReference table. Each row
 * pairs a tag with one object of one tenant type and keeps a ReferenceCount of how often that link
 * was added. Adding a link upserts the row in one SQL batch, then reloads it to raise the insert
 * or update event. Deletes load the rows first so the delete events receive the entities. List and
 * ranking reads cache their results under keys built from their arguments, and the ranking methods
 * fetch only the first topNumber rows as id/count pairs.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Brivivel.Caching;
using Brivivel.Core.Components.Users;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;
using Brivivel.Database.Paging;
using Brivivel.Utilities;
using System.Text;
using Brivivel.Core.TenantTypes;

#endregion

namespace Brivivel.Core.Components.Tags.Repositories
{
    public class TagReferenceRepository : Repository<TagReference>, ITagReferenceRepository
    {
        /// <summary>
        /// The first call for a (tag, reference, tenant type) triple inserts a row with count 1,
        /// and each later call adds 1, so adding the same tag to the same item twice leaves
        /// ReferenceCount at 2.
        /// </summary>
        public void AddTagReference(Tag tag, long referenceId, string referenceTenantTypeId)
        {
            var sql = Sql.Builder;
            // The existence check and the insert or update run as one batch, so the caller never
            // needs to know whether the link existed; the tag name (@3) is written only on insert.
            sql.Append(@"
                if not exists(select * from TagReference where tagId=@0 and ReferenceId=@1 and ReferenceTenantTypeId=@2 )
	                begin
	                    insert into TagReference(TagId,TagName,ReferenceId, ReferenceTenantTypeId, ReferenceCount)
	                    values(@0,@3,@1,@2,1)
	                end
                else
	                begin
	                    update TagReference set ReferenceCount = ReferenceCount+1 where tagId=@0 and  ReferenceId=@1 and ReferenceTenantTypeId=@2
	                end
            ", tag.Id, referenceId, referenceTenantTypeId, tag.TagName);//@3表名字；

            CreateDAO().Execute(sql);

            // The row is read back after the write so the event handlers get the stored entity
            // with its current count.
            var _sql = Sql.Builder;
            _sql.Where("TagId=@0 and ReferenceId=@1 and ReferenceTenantTypeId=@2", tag.Id, referenceId, referenceTenantTypeId);
            var tagReference = CreateDAO().Fetch<TagReference>(_sql).FirstOrDefault();

            // A count above 1 can only come from the update branch, so it raises the update event;
            // a count of exactly 1 means the row was just inserted.
            if (tagReference != null && tagReference.ReferenceCount>1)
                OnUpdated(tagReference);
            else
                OnInserted(tagReference);
        }

        /// <summary>
        /// Removes the whole row whatever its ReferenceCount is, rather than decrementing it.
        /// </summary>
        public void DeleteTagReference(long tagId, long referenceId, string referenceTenantTypeId)
        {
            var sql = Sql.Builder;
            sql.Where("tagId=@0 and ReferenceId=@1 and ReferenceTenantTypeId=@2", tagId, referenceId, referenceTenantTypeId);
            // The entity is loaded so base.Delete receives the full row rather than just its key
            // values.
            var tagReference = CreateDAO().Fetch<TagReference>(sql).FirstOrDefault();

            base.Delete(tagReference);
        }
        public void DeleteTagReference(long tagId)
        {
            var sql = Sql.Builder;
            sql.Where("tagId = @0", tagId);
            // The rows are read before the delete because afterwards they could not be loaded to
            // raise OnDeleted for each one.
            var tagReferences = CreateDAO().Fetch<TagReference>(sql);

            // One set-based delete removes all rows for the tag instead of deleting them one by
            // one.
            sql = Sql.Builder
                        .Append("delete")
                         .From("TagReference");
            sql = sql.Where("tagId = @0", tagId);
            CreateDAO().Execute(sql);

            foreach (var tagReference in tagReferences)
            {
                OnDeleted(tagReference);
            }
        }
        public IEnumerable<TagReference> GetTagReferences(IEnumerable<long> referenceIds, string referenceTenantTypeId)
        {
            // Null or empty input returns an empty list without touching the cache or database.
            if (referenceIds == null || referenceIds.Count() == 0) return new List<TagReference>();

            // The ids are joined with a trailing comma, so ids 3 and 7 give "3,7,"; the same ids
            // in another order produce a different cache key.
            var idstr = string.Empty;
            foreach (var id in referenceIds)
            { idstr += id.ToString() + ","; }

            var key = new StringBuilder(RealTimeCacheHelper.GetListCacheKeyPrefix(CacheVersionType.AreaVersion, "referenceTenantTypeId", referenceTenantTypeId));
            key.AppendFormat("GetTagReferences::referenceIds-{0}", idstr);

            var tagReferences = cacheService.Get<IEnumerable<TagReference>>(key.ToString());
            // An empty cached list counts as a miss, so lookups that find no rows query the
            // database again every time.
            if (tagReferences == null || tagReferences.Count() == 0)
            {
                // The enumerable passed as @referenceIds is expanded into the IN list.
                var sql = Sql.Builder.Select("*")
                    .From("TagReference")
                    .Where("ReferenceId in (@referenceIds)", new { referenceIds = referenceIds })
                    .Where("ReferenceTenantTypeId = @0", referenceTenantTypeId);
                tagReferences = CreateDAO().Fetch<TagReference>(sql);
                cacheService.Set(key.ToString(), tagReferences, CachingExpirationType.UsualObjectCollection);
            }
            return tagReferences;
        }
        public PagingDataSet<TagReference> GetPagingTagReferences(long tagId, string referenceTenantTypeId, int pageSize, int pageIndex)
        {
            // Paging and caching are handled by GetPagingEntities, which receives lambdas that
            // build the cache key and the query.
            return GetPagingEntities(pageSize,pageIndex, CachingExpirationType.ObjectCollection
                ,buildKeyWithVersion:()=> {
                    var builder = new StringBuilder(RealTimeCacheHelper.GetListCacheKeyPrefix(CacheVersionType.AreaVersion, "TagId", tagId));
                    builder.AppendFormat("GetPagingTagReferences::referenceTenantTypeId-{0}", referenceTenantTypeId);
                    return builder.ToString();
                }
                ,buildSqlWithVersion:()=> {
                    var sql = Sql.Builder
                        .Where("tagId = @0", tagId);
                    // A null or empty tenant type adds no filter, so the page covers the tag's
                    // references of every tenant type.
                    if(!string.IsNullOrEmpty(referenceTenantTypeId))
                    {
                        sql.Where("ReferenceTenantTypeId = @0", referenceTenantTypeId);
                    }
                    sql.OrderBy("Id desc");
                    return sql;
                }
                );
        }

        /// <summary>
        /// Returns (referenceId, total count) pairs in descending order of count; an empty tenant
        /// type returns null rather than an empty list.
        /// </summary>
        public IEnumerable<KeyValuePair<long, long>> GetTopReferenceIds(int topNumber, string referenceTenantTypeId, params long[] tagIds)
        {
            if (string.IsNullOrEmpty(referenceTenantTypeId)) return null;

            var key = new StringBuilder().AppendFormat("TopReferenceIds::topNumber-{0}:referenceTenantTypeId-{1}"
                , topNumber, referenceTenantTypeId);

            // Each pass appends the whole joined list, so tag ids 4 and 9 give
            // ":tagIds-4_9:tagIds-4_9"; the key still differs for each distinct tag list.
            foreach (var tagid in tagIds)
            {
                key.AppendFormat(":tagIds-{0}", string.Join("_", tagIds));

            }

            var result = cacheService.Get< List<KeyValuePair<long,long>>>(key.ToString());
            // Only null counts as a miss here, so a cached empty list is returned as is.
            if (result != null) return result;
            var sql = Sql.Builder;
            // With no tags, counts are summed per reference across all tags. With one tag, the
            // row's own count is used, because there is one row per triple. With several tags,
            // counts are summed across them; a reference with count 2 under one tag and 3 under
            // another totals 5.
            if (tagIds == null || tagIds.Length == 0)
            {
                sql.Select("referenceId, sum(referenceCount) as totalCount")
                    .From("TagReference")
                    .Where("referenceTenantTypeId = @0", referenceTenantTypeId)
                    .GroupBy("referenceId")
                    .OrderBy("totalCount desc");
            }
            else if (tagIds.Length == 1)
            {
                sql.Select("referenceId, referenceCount as totalCount")
                    .From("TagReference")
                    .Where("referenceTenantTypeId =@0  and tagId =@1 ", referenceTenantTypeId, tagIds[0])
                    .OrderBy("referenceCount desc");
            }
            else
            {
                sql.Select("referenceId, sum(referenceCount) as totalCount")
                    .From("TagReference")
                    .Where("referenceTenantTypeId = @0 ", referenceTenantTypeId)
                    .Where("tagId in (@tagIds)", new { tagIds = tagIds })
                    .GroupBy("referenceId")
                    .OrderBy("sum(referenceCount) desc");
            }


            // Page 1 with page size topNumber limits the result to the top topNumber rows.
            var queryResults = CreateDAO().Fetch<dynamic>(1, topNumber, sql);

            result = new List<KeyValuePair<long, long>>();
            foreach (var queryResult in queryResults)
            {
                result.Add(new KeyValuePair<long, long>(queryResult.referenceId, queryResult.totalCount));
            }
            cacheService.Set(key.ToString(), result, CachingExpirationType.UsualObjectCollection);
            return result;
        }



        /// <summary>
        /// Without referenceId, counts are summed per tag across all references of the tenant type;
        /// with it, the row counts for that single reference are ranked instead.
        /// </summary>
        public IEnumerable<KeyValuePair<long, long>> GetTopTags(int topNumber, long? referenceId, string referenceTenantTypeId)
        {
            if (string.IsNullOrEmpty(referenceTenantTypeId)) return null;

            var key = new StringBuilder( string.Format("TopTags::topNumber-{0}:referenceTenantTypeId-{1}"
                , topNumber, referenceTenantTypeId));
            if (referenceId.HasValue) key.AppendFormat(":referenceId-{0}", referenceId);
            var result = cacheService.Get<List<KeyValuePair<long, long>>>(key.ToString());
            if (result != null) return result;

            var sql = Sql.Builder;
            if (!referenceId.HasValue)
            {
                sql.Select("tagId, sum(referenceCount) as totalCount")
                    .From("TagReference")
                    .Where("referenceTenantTypeId = @0", referenceTenantTypeId)
                    .GroupBy("tagId")
                    .OrderBy("sum(referenceCount) desc");
            }
            else
            {
                sql.Select("tagId,referenceCount as totalCount")
                    .From("TagReference")
                    .Where("referenceTenantTypeId = @0 and referenceId=@1", referenceTenantTypeId,referenceId)
                    .OrderBy("referenceCount desc");
            }
            var queryResults = CreateDAO().Fetch<dynamic>(1, topNumber, sql);

            result = new List<KeyValuePair<long, long>>();
            foreach (var queryResult in queryResults)
            {
                result.Add(new KeyValuePair<long, long>(queryResult.tagId, queryResult.totalCount));
            }
           
              // Cached with the single-object expiration type, unlike the list expiration type
              // used by GetTopReferenceIds.
              cacheService.Set(key.ToString(), result, CachingExpirationType.UsualSingleObject);
            return result;
        }

        /// <summary>
        /// Returns the one row for the triple, or null when the link does not exist.
        /// </summary>
        public TagReference Get(long tagId, long referenceId, string referenceTenantTypeId) {
            var sql = Sql.Builder.Where("tagId=@0 and ReferenceId=@1 and ReferenceTenantTypeId=@2", tagId, referenceId, referenceTenantTypeId);
            return CreateDAO().FirstOrDefault<TagReference>(sql);
        }




        /// <summary>
        /// Deletes rows whose referenced object is the user itself under the user tenant type; no
        /// events are raised and no cache entries are touched.
        /// </summary>
        public void DeleteUserData(long userId)
        {
            var sql = Sql.Builder;
            sql.Append("delete from TagReference")
                .Where("ReferenceId = @0 and ReferenceTenantTypeId = @1", userId, TenantTypeIds.Instance().User());
            CreateDAO().Execute(sql);
        }
        /// <summary>
        /// Ranks tags owned by ownerId in tenantTypeId by number of reference rows, not by summed
        /// ReferenceCount; a tag linked to three items, each with count 2, scores 3. Results are
        /// not cached.
        /// </summary>
        public IEnumerable<KeyValuePair<Tag, int>> GetTopicNameCountPair(int topNumber, long ownerId, string tenantTypeId)
        {
            var sql = Sql.Builder.Append(@"select TagId,TagName,Count(*) as TotalCount from TagReference")
                     .Append(@"where tagId in(
                            select Id from Tag where OwnerId = @0 and TenantTypeId = @1
                       )", ownerId, tenantTypeId)
            .Append(@"group by TagId,TagName")
            .Append(@"order by Count(*) desc");

            var queryResults = CreateDAO().Fetch<dynamic>(1, topNumber, sql);

            var result = new List<KeyValuePair<Tag, int>>();
            foreach (var queryResult in queryResults)
            {
                // Only Id and TagName come from the query, so the other Tag properties keep their
                // default values.
                var tag = new Tag
                {
                    Id = queryResult.TagId,
                    TagName = queryResult.TagName
                };
                result.Add(new KeyValuePair<Tag, int>(tag, queryResult.TotalCount));
            }
              return result;
        }
    }    
}
