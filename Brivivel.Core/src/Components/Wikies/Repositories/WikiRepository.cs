/*
 * Queries and updates the Wiki table through PetaPoco-style Sql builders. The same table holds
 * published wikis with ReferenceId 0, and history snapshots and drafts whose ReferenceId points at
 * their published wiki; IsDraft tells snapshots from drafts. Paged reads go through the base
 * GetPagingEntities and unpaged ones through CreateDAO. Knowledge-base membership comes from
 * joining KnowledgeInBase, restricted to the wiki tenant type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.KnowledgeManagement.Repositories;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.Paging;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;
using Brivivel.Search;

namespace Brivivel.Core.Components.Wikies.Repositories {
    public class WikiRepository : Repository<Wiki>, IWikiRepository {
        /// <summary>
        /// Must be injected before GetUserEdit is called, which is the only method here that reads
        /// it.
        /// </summary>
        public IKnowledgeBaseRepository knowledgeBaseRepository { get; set; }

        #region IWikiRepository

        /// <summary>
        /// Returns non-draft rows pointing at wikiId, newest Version first, which is how the saved
        /// snapshots of a wiki are listed.
        /// </summary>
        public PagingDataSet<Wiki> GetHistories(long wikiId, int pageSize, int pageIndex) {
            Sql sql = Sql.Builder.Where("ReferenceId=@0", wikiId).Where("IsDraft=0");
            sql = sql.OrderBy("Version desc");

            return GetPagingEntities(pageSize, pageIndex, sql);
        }

        public IEnumerable<Wiki> GetDrafts(long wikiId) {
            Sql sql = Sql.Builder.Where("ReferenceId=@0", wikiId).Where("IsDraft=1");

            return CreateDAO().Fetch<Wiki>(sql);
        }
        /// <summary>
        /// Yields the first matching draft, or null when the user has none for that wiki.
        /// </summary>
        public Wiki GetUserDraft(long wikiId, long userId) {
            Sql sql = Sql.Builder.Where("ReferenceId=@0", wikiId);
            sql = sql.Where("UserCreated=@0", userId).Where("IsDraft=1");

            return CreateDAO().FirstOrDefault<Wiki>(sql);
        }

        public PagingDataSet<Wiki> GetUserDrafts(long userId, int pageSize, int pageIndex) {
            Sql sql = Sql.Builder.Where("UserCreated=@0", userId).Where("IsDraft=1");
            sql = sql.OrderBy("DateModified DESC");

            return GetPagingEntities(pageSize, pageIndex, sql);
        }

        public PagingDataSet<Wiki> GetsInKB(long kbId, OrderBy orderBy, int pageSize, int pageIndex) {
            return GetsInKB(new[] { kbId }, orderBy, pageSize, pageIndex);
        }

        /// <summary>
        /// A null kbIds drops the base filter, so wikis in any base are returned; the join still
        /// limits rows to wikis linked to some base under the wiki tenant type.
        /// </summary>
        public PagingDataSet<Wiki> GetsInKB(IEnumerable<long> kbIds, OrderBy orderBy, int pageSize, int pageIndex) {
            Sql sql = Sql.Builder.Select("Wiki.*");
            sql = sql.From("Wiki").InnerJoin("KnowledgeInBase").On("KnowledgeInBase.KnowledgeId=Wiki.Id");
            sql = sql.Where("KnowledgeInBase.TenantTypeId=@0", TenantTypeIds.Instance().Wiki());

            if (kbIds != null) {
                // The result is not reassigned here because the builder appends to the same
                // instance; the anonymous object supplies the list for the IN clause.
                sql.Where("KnowledgeInBase.KBId in(@kbIds)", new { kbIds });
            }
            // Any OrderBy value other than these four adds no ORDER BY clause.
            switch (orderBy) {
                case OrderBy.DateCreateAsc:
                    sql.OrderBy("Wiki.DateCreated");
                    break;
                case OrderBy.DateCreateDesc:
                    sql.OrderBy("Wiki.DateCreated desc");
                    break;
                case OrderBy.UserModifiedAsc:
                    sql.OrderBy("Wiki.UserModified");
                    break;
                case OrderBy.UserModifiedDesc:
                    sql.OrderBy("Wiki.UserModified desc");
                    break;
            }
            return GetPagingEntities(pageSize, pageIndex, sql);
        }
        /// <summary>
        /// Moves lock, creator and last-modifier references from one user to another with three
        /// independent updates passed to Execute as one list.
        /// </summary>
        public void TakeoverUserData(long fromUserId, long toUserId) {
            List<Sql> sqls = new List<Sql>();
            sqls.Add(Sql.Builder.Append("update Wiki set UserLocked = @0 where UserLocked= @1", toUserId, fromUserId));
            sqls.Add(Sql.Builder.Append("update Wiki set UserCreated = @0 where UserCreated= @1", toUserId, fromUserId));
            sqls.Add(Sql.Builder.Append("update Wiki set UserModified = @0 where UserModified= @1", toUserId, fromUserId));

            CreateDAO().Execute(sqls);
        }
        #endregion

        /// <summary>
        /// Lists non-draft rows the user modified last, leaving out any whose own Id or whose
        /// ReferenceId is linked to the user's own base, so personal wikis and their snapshots are
        /// excluded; kb.Id is read directly, so the user must have an owner base.
        /// </summary>
        public PagingDataSet<Wiki> GetUserEdit(long userId, int pageSize, int pageIndex) {
            var kb = knowledgeBaseRepository.GetOwnerKB(userId, TenantTypeIds.Instance().User());

            Sql sql = Sql.Builder.Select("Wiki.*");
            sql = sql.From("Wiki");

            sql = sql.Where("Wiki.UserModified = @0", userId).Where("Wiki.IsDraft = 0");
            sql = sql.Where(@"Not Exists(select 1 from KnowledgeInBase where KnowledgeInBase.KnowledgeId=Wiki.Id
                                             and KnowledgeInBase.TenantTypeId = @0 
                                             And KnowledgeInBase.KBId=@1)",
                                             TenantTypeIds.Instance().Wiki(),
                                             kb.Id);
            sql = sql.Where(@"Not Exists(select 1 from KnowledgeInBase where KnowledgeInBase.KnowledgeId=Wiki.ReferenceId
                                             and KnowledgeInBase.TenantTypeId = @0 
                                             And KnowledgeInBase.KBId=@1)",
                                             TenantTypeIds.Instance().Wiki(),
                                             kb.Id);
            sql = sql.OrderBy("Wiki.DateModified DESC");

            return GetPagingEntities(pageSize, pageIndex, sql);
        }
        /// <summary>
        /// Returns one count per input date in input order: each pass appends a SELECT counting
        /// published originals created from the date up to one day later for Day, or one month
        /// later otherwise, tagged with its index i.
        /// </summary>
        public IEnumerable<int> GetWikiCount(IEnumerable<DateTime> dateTimes, StatisticType statisticType) {
            Sql sql = Sql.Builder;

            for (int i = 0; i < dateTimes.Count(); i++) {
                if (i > 0) {
                    // UNION removes duplicate rows, but the index column makes every row distinct,
                    // so equal counts on different dates both survive.
                    sql.Append("union");
                }
                DateTime dateTime = dateTimes.ElementAt(i);

                if (statisticType == StatisticType.Day) {
                    sql.Append("select @2 as Orderby, count(*) as Count from Wiki where DateCreated >= @0 and DateCreated< @1 and ReferenceId = 0 and IsDraft = 0", dateTime, dateTime.AddDays(1), i);
                } else {
                    sql.Append("select @2 as Orderby, count(*) as Count from Wiki where DateCreated >= @0 and DateCreated< @1 and ReferenceId = 0 and IsDraft = 0", dateTime, dateTime.AddMonths(1), i);
                }
            }
            // Sorting by the index restores input order: for dates d0 and d1, rows 0 and 1 hold
            // their counts in that order.
            sql.Append("order by Orderby");
            return CreateDAO().Fetch<dynamic>(sql).Select(n => n.Count).Cast<int>();
        }
    }
}
