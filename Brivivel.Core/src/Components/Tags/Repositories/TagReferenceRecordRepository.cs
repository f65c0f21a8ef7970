/*
 * Runs raw SQL against the table of tag reference records. Each record links a tag to an item of
 * some tenant type and to a user. The repository deletes records by tag or by exact link, removes
 * or reassigns a user's records, and reads records by optional filters or as the most recent
 * participants of a tag. No method here calls the base repository's update hook.
 */
using System.Collections.Generic;
using System.Linq;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Tags.Repositories
{
    public class TagReferenceRecordRepository : Repository<TagReferenceRecord>, ITagReferenceRecordRepository
    {
        public void DeleteTagReferenceRecord(long tagId, long referenceId, string referenceTenantTypeId)
        {
            Sql sql = Brivivel.Database.PetaPoco.Sql.Builder.Append("delete from TagReferenceRecord")
                      .Where("tagId=@0 and ReferenceId=@1 and ReferenceTenantTypeId=@2", tagId, referenceId, referenceTenantTypeId);
            CreateDAO().Execute(sql);
        }

        public void DeleteTagReferenceRecord(long tagId)
        {
            Sql sql = Brivivel.Database.PetaPoco.Sql.Builder.Append("delete from TagReferenceRecord")
                      .Where("tagId=@0", tagId);
            CreateDAO().Execute(sql);
        }

        public void DeleteUserData(long userId)
        {
            // Both deletes go to one Execute call. The first removes records the user made. The
            // second removes records whose referenced item is the user itself.
            List<Sql> sqlList = new List<Sql>();
            Sql sql = Brivivel.Database.PetaPoco.Sql.Builder.Append("delete from TagReferenceRecord")
                        .Where("UserId = @0", userId);
            sqlList.Add(sql);

            sql = Brivivel.Database.PetaPoco.Sql.Builder.Append("delete from TagReferenceRecord ")
                     .Where("ReferenceId = @0 and ReferenceTenantTypeId = @1",userId, TenantTypeIds.Instance().User());
            sqlList.Add(sql);


            CreateDAO().Execute(sqlList);
        }

        public void TakeoverUserData(long fromUserId, long toUserId)
        {
            Sql sql = Sql.Builder;
            // Append and Where change the same builder, so executing sql runs the update with its
            // filter. Only references to the user as an item move to toUserId. The UserId column
            // is left unchanged.
            Sql s = sql.Append("update TagReferenceRecord set ReferenceId = @0", toUserId);
            s.Where("ReferenceId = @0 and ReferenceTenantTypeId = @1", fromUserId, TenantTypeIds.Instance().User());
            CreateDAO().Execute(sql);
        }

        public IEnumerable<long> GetTopParticipateUserIds(int topNumber, long tagId)
        {
            Sql sql = Sql.Builder.Select("UserId").From("TagReferenceRecord")
                       .Where("TagId = @0", tagId)
                       .OrderBy("Id desc");

            // Only the newest 1000 rows are fetched before duplicates are removed, so a user seen
            // only in older rows is never returned. For example, topNumber 10 yields up to 10
            // distinct ids, ordered by each user's latest record.
            return CreateDAO().FetchTopPrimaryKeys(1000, "UserId", sql).Distinct().Take(topNumber).Cast<long>();
        }

    
        public IEnumerable<TagReferenceRecord> GetTagReferenceRecords(long? tagId, long? referenceId, string referenceTenantTypeId, long? userId)
        {
            // Each filter is added only when it is given and positive, or non-empty for the tenant
            // type. PetaPoco joins repeated Where calls with AND. With no filters, every record is
            // returned.
            Sql sql = Sql.Builder.Select("*").From("TagReferenceRecord");
            if (tagId != null && tagId.Value >0)
            {
                sql.Where("tagId=@0", tagId.Value);
            }
            if (referenceId != null && referenceId.Value > 0)
            {
                sql.Where("referenceId=@0", referenceId.Value);
            }
            if (!string.IsNullOrEmpty(referenceTenantTypeId))
            {
                sql.Where("referenceTenantTypeId=@0", referenceTenantTypeId);
            }
            if (userId != null && userId.Value > 0)
            {
                sql.Where("userId=@0", userId.Value);
            }
            return CreateDAO().Fetch<TagReferenceRecord>(sql);
        }

      
    }
}
