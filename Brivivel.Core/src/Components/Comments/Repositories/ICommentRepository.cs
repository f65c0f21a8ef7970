/*
 * Declares comment storage on top of IRepository: deleting one comment or a user's comments, paged
 * root comments per referenced object, child comments per parent, per-user and admin views, page
 * lookup for a single comment, and counts.
 */
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;
using Brivivel.Search;
using System;
using System.Collections.Generic;
namespace Brivivel.Core.Components.Comments.Repositories
{
    public interface ICommentRepository : IRepository<Comment>
    {
        int Delete(long id);

        /// <summary>
        /// 根据删除用户账号把账号所拥有的评论信息设置为匿名
        /// </summary>
        /// <param name="userId">需要转移数据的用户ID</param>
        /// <returns>更新的记录数</returns>
        int DeleteUserComments(long userId, bool reserveCommnetsAsAnonymous);

        /// <summary>
        /// Unlike the overload below, takes no pageSize; both page the root comments of one
        /// referenced object by a Brivivel.Search OrderBy.
        /// </summary>
        PagingDataSet<Comment> GetRootComments(string referenceTenantTypeId, long referenceId, int pageIndex, OrderBy sortBy);

        PagingDataSet<Comment> GetRootComments(string referenceTenantTypeId, long referenceId, int pageSize, int pageIndex, OrderBy sortBy);

        PagingDataSet<Comment> GetChildComments(long parentId, int pageIndex, OrderBy sortBy);

        PagingDataSet<Comment> GetUserComments(long? referenceOwnerId, long? userId, string referenceTenantTypeId, DateTime? startDate, DateTime? endDate, int pageIndex);

        PagingDataSet<Comment> GetCommentsForAdmin(String referenceTenantTypeId, long? userId, DateTime? startDate, DateTime? endDate, int pageSize, int pageIndex);

        IEnumerable<Comment> GetComments(long referenceId, string referenceTenantTypeId, OrderBy orderBy);

        /// <summary>
        /// Takes the same referenceTenantTypeId, referenceId and sortBy as GetRootComments and
        /// returns an int page index for commentId.
        /// </summary>
        int GetPageIndexInRootComments(long commentId, string referenceTenantTypeId, long referenceId, OrderBy sortBy);

        /// <summary>
        /// Child-comment counterpart, scoped by ParentId instead of the referenced object.
        /// </summary>
        int GetPageIndexInChildComments(long commentId, long ParentId, OrderBy sortBy);

        IEnumerable<string> GetTenantTypes();

        string GetResolvedBody(long commentId);

        /// <summary>
        /// Dates and a Day or Month StatisticType in, a sequence of ints out, as in
        /// IAttachmentRepository.
        /// </summary>
        IEnumerable<int> GetCommentCount(IEnumerable<DateTime> dateTimes, KnowledgeManagement.StatisticType statisticType);

        int GetTotalCommontCount(DateTime datetime);

        /// <summary>
        /// Count for one referenced object, as opposed to the date-based counts above.
        /// </summary>
        int GetCommentCount(long referenceId, string referenceTenantTypeId);
    }
}
