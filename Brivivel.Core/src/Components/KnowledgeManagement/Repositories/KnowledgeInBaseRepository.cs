/*
 * Reads and counts KnowledgeInBase rows, which link a knowledge item to a knowledge base;
 * TenantTypeId tells whether the item is a Wiki or an Attachment. Lookups of a single link by
 * knowledge id go through the cache under a key that embeds an area version. AddKnowledgeHitCount
 * raises that version after its update, so the next GetByKnowledgeId misses the cache and rereads
 * the row. The count methods run uncached count(*) queries and add a Wiki count to an Attachment
 * count, each covering only items created strictly before the given time.
 */
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brivivel.Core.Components.KnowledgeManagement.Repositories
{
    public class KnowledgeInBaseRepository : Repository<KnowledgeInBase>, IKnowledgeInBaseRepository
    {
        public KnowledgeInBase GetByKnowledgeId(long knowledgeId)
        {
            // Because the area version is part of the key, knowledge id 42 at version 3 gives
            // "GetByKnowledgeId::knowledgeId:42-version:3", and once the version rises that old
            // entry is never looked up again.
            string cacheKey = string.Format("GetByKnowledgeId::knowledgeId:{0}-version:{1}", knowledgeId, RealTimeCacheHelper.GetAreaVersion("knowledgeId", knowledgeId));

            KnowledgeInBase result = cacheService.Get<KnowledgeInBase>(cacheKey);
            if (result == null)
            {
                Sql sql = Sql.Builder.Where("KnowledgeId=@0", knowledgeId);
                result = CreateDAO().FirstOrDefault<KnowledgeInBase>(sql);
                cacheService.Add(cacheKey, result, Caching.CachingExpirationType.SingleObject);
            }
            return result;
        }
        public IEnumerable<KnowledgeInBase> GetByKBId(long kbId, string tenantTypeId)
        {
            // Not cached. A null or empty tenantTypeId drops the second filter, so links of every
            // tenant type in the base are returned.
            var sql = Sql.Builder.Where("KBId=@0", kbId);
            if (!string.IsNullOrEmpty(tenantTypeId))
            {
                sql.Where("TenantTypeId=@0", tenantTypeId);
            }

            IEnumerable<KnowledgeInBase> result = CreateDAO().Fetch<KnowledgeInBase>(sql);
            return result;
        }
        public void AddKnowledgeHitCount(long knowledgeId)
        {
            // The increment happens inside the one UPDATE, so the database adds 1 to the stored
            // value instead of writing back a count read earlier.
            var sql = Sql.Builder.Append("Update KnowledgeInBase set HitCount=HitCount+1" +
                " where KnowledgeId=@0", knowledgeId);
            CreateDAO().Execute(sql);
           

            // This must follow the update: it moves GetByKnowledgeId to a new cache key, so the
            // next read fetches the new HitCount rather than the cached row.
            RealTimeCacheHelper.IncreaseAreaVersion("knowledgeId", knowledgeId);
        }
        public int GetCompanyKnowledgeCount(DateTime datetime)
        {
            Sql sqlWiki = Sql.Builder;
            // Successive Where calls are joined with AND. The joins are left joins, but the WHERE
            // conditions on Wiki and KnowledgeBase columns are false for NULL, so only rows with a
            // matching wiki and base are counted. Drafts and wikis with a nonzero ReferenceId are
            // left out, and only bases of tenant type Organization with OwnerId 1 are included.
            sqlWiki.Append("select count(*) from KnowledgeInBase ")
                .Append(" left join KnowledgeBase on  KnowledgeInBase.KBId = KnowledgeBase.Id")
                .Append(" left join Wiki on Wiki.id = KnowledgeInBase.KnowledgeId")
                .Where(" KnowledgeInBase.TenantTypeId = 'Wiki' and Wiki.IsDraft = 0 and (Wiki.ReferenceId =0 or Wiki.ReferenceId is null) " +
                "and KnowledgeBase.OwnerId = 1 and KnowledgeBase.TenantTypeId = 'Organization' ")
                .Where(" Wiki.DateCreated < @0", datetime);

            int companyWikis = CreateDAO().ExecuteScalar<int>(sqlWiki);

            Sql sqlAttachment = Sql.Builder;
            // This has the same shape as the wiki count, but Attachment has no draft flag, so only
            // ReferenceId and the creation time filter the attachments.
            sqlAttachment.Append("select count(*) from KnowledgeInBase ")
                .Append(" left join KnowledgeBase on  KnowledgeInBase.KBId = KnowledgeBase.Id")
                .Append(" left join Attachment on Attachment.id = KnowledgeInBase.KnowledgeId")
                .Where(" KnowledgeInBase.TenantTypeId = 'Attachment' and (Attachment.ReferenceId =0 or Attachment.ReferenceId is null) " +
                "and KnowledgeBase.OwnerId = 1 and KnowledgeBase.TenantTypeId = 'Organization' ")
                .Where(" Attachment.DateCreated < @0", datetime);
            int companyAttachment = CreateDAO().ExecuteScalar<int>(sqlAttachment);
            return companyWikis + companyAttachment;
            
        }
        public int GetPersonalKnowledgeCount(DateTime datetime)
        {
            Sql sql = Sql.Builder;
            // Personal bases are those of tenant type User. Unlike the company count, no OwnerId
            // filter applies, so the bases of every user are counted.
            sql.Append(" select count(*) from KnowledgeInBase ")
               .Append("	left join KnowledgeBase on  KnowledgeInBase.KBId = KnowledgeBase.Id")
               .Append("	left join Wiki on Wiki.id = KnowledgeInBase.KnowledgeId")
                .Where("KnowledgeInBase.TenantTypeId = 'Wiki' and Wiki.IsDraft = 0 and (Wiki.ReferenceId =0 or Wiki.ReferenceId is null) ")
                .Where("KnowledgeBase.TenantTypeId = 'User'")
               .Where(" Wiki.DateCreated < @0", datetime);
            int personalWikis = CreateDAO().ExecuteScalar<int>(sql);

            Sql sqlAttachment = Sql.Builder;
            sqlAttachment.Append("select count(*) from KnowledgeInBase ")
                .Append(" left join KnowledgeBase on  KnowledgeInBase.KBId = KnowledgeBase.Id")
                .Append(" left join Attachment on Attachment.id = KnowledgeInBase.KnowledgeId")
                .Where(" KnowledgeInBase.TenantTypeId = 'Attachment' and (Attachment.ReferenceId =0 or Attachment.ReferenceId is null)")
               .Where("KnowledgeBase.TenantTypeId = 'User'")
                .Where(" Attachment.DateCreated < @0", datetime);
            int personalAttachment = CreateDAO().ExecuteScalar<int>(sqlAttachment);
            return personalAttachment + personalWikis;
        }

        public int GetKnowledgeCount(DateTime datetime)
        {
            // This counts across all knowledge bases, because neither query joins KnowledgeBase,
            // so a base's owner and tenant type don't matter.
            return GetWikiCount(datetime) + GetAttachmentCount(datetime);
        }

        public int GetWikiCount(DateTime datetime)
        {
            Sql sql = Sql.Builder;
            // Uses the same wiki filters as the company and personal counts, without the knowledge
            // base conditions.
            sql.Append(" select count(*) from KnowledgeInBase ")
               .Append("	left join Wiki on Wiki.id = KnowledgeInBase.KnowledgeId")
                .Where("KnowledgeInBase.TenantTypeId = 'Wiki' and Wiki.IsDraft = 0 and (Wiki.ReferenceId =0 or Wiki.ReferenceId is null) ")
               .Where(" Wiki.DateCreated < @0", datetime);
            int count = CreateDAO().ExecuteScalar<int>(sql);
            return count;
        }
        public int GetAttachmentCount(DateTime datetime)
        {
            Sql sql = Sql.Builder;
            sql.Append("select count(*) from KnowledgeInBase ")
                .Append(" left join Attachment on Attachment.id = KnowledgeInBase.KnowledgeId")
                .Where("KnowledgeInBase.TenantTypeId = 'Attachment' and (Attachment.ReferenceId =0 or Attachment.ReferenceId is null)")
               .Where(" Attachment.DateCreated < @0", datetime);
            int count = CreateDAO().ExecuteScalar<int>(sql);
            return count;
        }
    }
}
