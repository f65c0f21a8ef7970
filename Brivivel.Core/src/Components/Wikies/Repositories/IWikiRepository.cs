/*
 * Declares wiki storage beyond the generic repository: paged histories, drafts per wiki and per
 * user, a user's edits, and knowledge-base listings sorted by OrderBy. It also covers moving one
 * user's data to another and counts for given dates.
 */
using System;
using System.Collections.Generic;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.Users;
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;
using Brivivel.Search;

namespace Brivivel.Core.Components.Wikies.Repositories
{
    public interface IWikiRepository : IRepository<Wiki>
    {
        PagingDataSet<Wiki> GetHistories(long wikiId, int pageSize, int pageIndex);

        IEnumerable<Wiki> GetDrafts(long wikiId);

        Wiki GetUserDraft(long wikiId, long userId);

        PagingDataSet<Wiki> GetUserDrafts(long userId, int pageSize, int pageIndex);

        PagingDataSet<Wiki> GetUserEdit(long userId, int pageSize, int pageIndex);

        PagingDataSet<Wiki> GetsInKB(long kbId, OrderBy orderBy, int pageSize, int pageIndex);

        /// <summary>
        /// An overload of GetsInKB that takes many knowledge-base ids instead of one.
        /// </summary>
        PagingDataSet<Wiki> GetsInKB(IEnumerable<long> kbIds, OrderBy orderBy, int pageSize, int pageIndex);

        void TakeoverUserData(long fromUserId, long toUserId);

        IEnumerable<int> GetWikiCount(IEnumerable<DateTime> dateTimes, StatisticType statisticType);
    }
}
