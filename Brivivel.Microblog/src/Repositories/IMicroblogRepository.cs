/*
 * Declares the microblog data operations that go beyond the generic IRepository ones: admin and
 * owner paged queries, the processed body text, removal or reassignment of a user's posts, and
 * creation counts per period or before a moment.
 */
namespace Brivivel.Microblog.Repositories
{
    using System.Collections.Generic;
    using Brivivel.Database.Paging;
    using Brivivel.Database.Repositories;
    using Brivivel.Microblog.Models;
    using Brivivel.Utilities;
    using Brivivel.Core.Components.Users;
    using Brivivel.Search;
    using Brivivel.Core.Components.KnowledgeManagement;
    using System;

    public interface IMicroblogRepository : IRepository<MicroblogEntity>
    {
        PagingDataSet<MicroblogEntity> GetMicroblogsForAdmin(MicroblogQuery query, int pageSize, int pageIndex);
        PagingDataSet<MicroblogEntity> GetMicroblogsByOwnerId(long ownerId, string tenantTypeId, int pageSize, int pageIndex, OrderBy orderBy);
        string GetResolvedBody(long microblogId);
        void DeleteUser(long userId, User takeOver, bool takeOverAll);
        /// <summary>
        /// MicroblogRepository returns one count per given date, in input order.
        /// </summary>
        IEnumerable<int> GetMicroblogCount(IEnumerable<DateTime> dateTimes, StatisticType statisticType);

        int GetTotalMicroblogCount(DateTime datetime);
    }
}
