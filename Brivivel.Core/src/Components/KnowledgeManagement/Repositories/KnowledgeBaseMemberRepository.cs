/*
 * Stores and queries knowledge-base membership rows, with one row per library and user carrying
 * manager and expert flags. The add methods upsert through the private Get lookup. The remove
 * methods clear one flag, or delete the row when the other flag is unset, so a row disappears once
 * it would hold no role. Manager and expert lists are cached under keys tied to the KBId area, and
 * tag experts under a plain key.
 */
using System.Collections.Generic;
using Brivivel.Caching;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Users.Repositories;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;
using Brivivel.Environment;
using System.Text;

namespace Brivivel.Core.Components.KnowledgeManagement.Repositories
{
    public class KnowledgeBaseMemberRepository : Repository<KnowledgeBaseMember>, IKnowledgeBaseMemberRepository
    {

        /// <summary>
        /// Used only by GetExpertsOfTag to turn user ids into User entities.
        /// </summary>
        public IUserRepository userRepository { get; set; }
        /// <summary>
        /// Example: with no row for library 3 and user 9, a row is inserted with IsManager true and
        /// IsExpert false; an existing expert row just gains IsManager.
        /// </summary>
        public void AddManager(long kbId, long userId)
        {
            KnowledgeBaseMember member = Get(kbId, userId);
            if (member == null)
            {
                member = new KnowledgeBaseMember
                {
                    KBId = kbId,
                    UserId = userId,
                    IsManager = true,
                };
                Insert(member);
            }
            else
            {
                member.IsManager = true;
                Update(member);
            }
        }

        /// <summary>
        /// A row that is both manager and expert keeps its expert role, a manager-only row is
        /// deleted, and a missing row leaves nothing to do.
        /// </summary>
        public void RemoveManager(long kbId, long userId)
        {
            KnowledgeBaseMember member = Get(kbId, userId);
            if (member != null)
            {
                if (member.IsExpert)
                {
                    member.IsManager = false;
                    Update(member);
                }
                else
                {
                    Delete(member);
                }
            }
        }

        /// <summary>
        /// Mirrors AddManager for the expert flag.
        /// </summary>
        public void AddExpert(long kbId, long userId)
        {
            KnowledgeBaseMember member = Get(kbId, userId);
            if (member == null)
            {
                member = new KnowledgeBaseMember
                {
                    KBId = kbId,
                    UserId = userId,
                    IsExpert = true,
                };
                Insert(member);
            }
            else
            {
                member.IsExpert = true;
                Update(member);
            }
        }

        /// <summary>
        /// Mirrors RemoveManager: the row survives only if the user is still a manager.
        /// </summary>
        public void RemoveExpert(long kbId, long userId)
        {
            KnowledgeBaseMember member = Get(kbId, userId);
            if (member != null)
            {
                if (member.IsManager)
                {
                    member.IsExpert = false;
                    Update(member);
                }
                else
                {
                    Delete(member);
                }
            }
        }

        public IEnumerable<KnowledgeBaseMember> GetManagers(long kbId)
        {
             // The key starts with the KBId-area list-cache prefix for kbId, so it follows that
             // area's cache version; for kbId 12 it ends in "GetKBManagers::KBId-12".
             StringBuilder sb = new StringBuilder(RealTimeCacheHelper.GetListCacheKeyPrefix(CacheVersionType.AreaVersion, "KBId", kbId));
            string cacheKey = sb.AppendFormat( "GetKBManagers::KBId-{0}", kbId).ToString();
            IEnumerable<KnowledgeBaseMember> members = cacheService.Get<IEnumerable<KnowledgeBaseMember>>(cacheKey);
         
            if (members == null)
            {
                    // Only the UserId column is selected, so the returned members carry UserId
                    // while Id, KBId and the flags keep their default values.
                    var sql = Sql.Builder.Select("UserId").From("KnowledgeBaseMember").Where("KBId=@0", kbId).Where("IsManager=1");
                Database.PetaPoco.Database dao =CreateDAO();
                members = dao.Fetch<KnowledgeBaseMember>(sql);
                // Fetch returns a list, so an empty result is cached too, and the database is
                // skipped until the entry expires or the prefix changes.
                cacheService.Add(cacheKey, members, CachingExpirationType.UsualObjectCollection);
            }
            return members;
        }

        public IEnumerable<KnowledgeBaseMember> GetExperts(long kbId)
        {
            StringBuilder sb = new StringBuilder(RealTimeCacheHelper.GetListCacheKeyPrefix(CacheVersionType.AreaVersion, "KBId", kbId));
            string cacheKey = sb.AppendFormat("GetKBExperts::KBId-{0}", kbId).ToString();
            IEnumerable<KnowledgeBaseMember> members = cacheService.Get<IEnumerable<KnowledgeBaseMember>>(cacheKey);

            if (members == null)
            {
                // Same shape as GetManagers but filtered on IsExpert; again only UserId is filled.
                var sql = Sql.Builder.Select("UserId").From("KnowledgeBaseMember").Where("KBId=@0", kbId).Where("IsExpert=1");
                Database.PetaPoco.Database dao = CreateDAO();
                members = dao.Fetch<KnowledgeBaseMember>(sql);
                cacheService.Add(cacheKey, members, CachingExpirationType.UsualObjectCollection);
            }
            return members;
        }

        public IEnumerable<User> GetExpertsOfTag(string tagName)
        {
            // This key holds only the tag name, with no area-version prefix.
            string cacheKey = string.Format("GetExpertsOfTags::tagName-{0}", tagName);
            IEnumerable<User> experts = cacheService.Get<IEnumerable<User>>(cacheKey);
            if (experts == null)
            {
                // Joins the tag's references to user-type entries that have an expert membership
                // row in any library, groups them per user and orders by summed referenceCount, so
                // the heaviest users of the tag come first.
                var sql = Sql.Builder.Select("referenceId")
                    .From("TagReference").InnerJoin("KnowledgeBaseMember")
                    .On("TagReference.referenceId=KnowledgeBaseMember.UserId").Where("IsExpert=1")
                    .Where("referenceTenantTypeId = @0 ", Brivivel.Core.Components.Users.TenantTypeIdsExtensions.User(Brivivel.Core.TenantTypes.TenantTypeIds.Instance()))
                    .Where("tagName=@0", tagName)
                    .GroupBy("referenceId").OrderBy("sum(referenceCount) desc");
                var userIds = CreateDAO().Fetch<long>(sql);
                // The ordered ids are turned into User entities by the user repository.
                experts = userRepository.PopulateEntitiesByEntityIds(userIds);
                cacheService.Add(cacheKey, experts, CachingExpirationType.UsualObjectCollection);
            }
            return experts;
         
        }

        private KnowledgeBaseMember Get(long kbId, long userId)
        {
            // A Where-only Sql lets PetaPoco generate the SELECT for KnowledgeBaseMember;
            // FirstOrDefault returns null when the pair has no row, which the add and remove
            // methods test for.
            Sql sql = Sql.Builder.Where("KBId=@0", kbId).Where("UserId=@0", userId);
            KnowledgeBaseMember member = CreateDAO().FirstOrDefault<KnowledgeBaseMember>(sql);
            return member;
        }
    }
}
