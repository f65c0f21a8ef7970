/*
 * Each query builds a PetaPoco Sql with only WHERE and ORDER BY clauses, relying on PetaPoco to
 * fill in the select for Comment. All ordering is by Id. The page-index methods count with the
 * same ascending rule that the lists use.
 */
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Database.Paging;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;
using Brivivel.Search;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brivivel.Core.Components.Comments.Repositories
{
    /// <summary>
    /// Comments of an object (ReferenceId and ReferenceTenantTypeId): root comments have ParentId 0,
    /// replies carry the root's Id. Lists without a page size take 20 a page; ascending orders list
    /// the oldest first, every other order the newest first.
    /// </summary>
    public class CommentRepository : Repository<Comment>, ICommentRepository
    {
        /// <summary>
        /// GetPageIndexIn* divide by this, so their page numbers fit only lists paged at 20.
        /// </summary>
        private const int DefaultPageSize = 20;

        /// <summary>
        /// Only these four values sort ascending. Every other OrderBy value, including ones added
        /// later, falls to Id DESC.
        /// </summary>
        private static string OrderClause(OrderBy sortBy)
        {
            switch (sortBy)
            {
                case OrderBy.Ascending:
                case OrderBy.AsceToDate:
                case OrderBy.DateCreateAsc:
                case OrderBy.IdAsc:
                    return "Id ASC";
                default:
                    return "Id DESC";
            }
        }

        /// <summary>
        /// This is derived from OrderClause, so the page-index count and the list order cannot
        /// disagree.
        /// </summary>
        private static bool IsAscending(OrderBy sortBy)
        {
            return OrderClause(sortBy) == "Id ASC";
        }

        /// <summary>
        /// Returns 0 when the id does not exist.
        /// </summary>
        public int Delete(long id)
        {
            Comment comment = Get(id);
            return comment == null ? 0 : Delete(comment);
        }

        /// <summary>
        /// When comments are kept as anonymous, UserId is set to 0 and each updated row counts as
        /// 1. Otherwise the count is the sum of what Delete reports.
        /// </summary>
        public int DeleteUserComments(long userId, bool reserveCommnetsAsAnonymous)
        {
            IEnumerable<Comment> comments = CreateDAO().Fetch<Comment>(Sql.Builder.Where("UserId = @0", userId));
            int count = 0;
            foreach (Comment comment in comments)
            {
                if (reserveCommnetsAsAnonymous)
                {
                    comment.UserId = 0;
                    Update(comment);
                    count++;
                }
                else
                {
                    count += Delete(comment);
                }
            }
            return count;
        }

        public PagingDataSet<Comment> GetRootComments(string referenceTenantTypeId, long referenceId, int pageIndex, OrderBy sortBy)
        {
            return GetRootComments(referenceTenantTypeId, referenceId, DefaultPageSize, pageIndex, sortBy);
        }

        public PagingDataSet<Comment> GetRootComments(string referenceTenantTypeId, long referenceId, int pageSize, int pageIndex, OrderBy sortBy)
        {
            var sql = Sql.Builder.Where("ReferenceId = @0", referenceId)
                .Where("ReferenceTenantTypeId = @0", referenceTenantTypeId)
                .Where("ParentId = 0")
                .OrderBy(OrderClause(sortBy));
            return GetPagingEntities(pageSize, pageIndex, sql);
        }

        /// <summary>
        /// Replies of one root comment, always paged at 20.
        /// </summary>
        public PagingDataSet<Comment> GetChildComments(long parentId, int pageIndex, OrderBy sortBy)
        {
            var sql = Sql.Builder.Where("ParentId = @0", parentId).OrderBy(OrderClause(sortBy));
            return GetPagingEntities(DefaultPageSize, pageIndex, sql);
        }

        /// <summary>
        /// Always 20 a page and newest first. The sortBy rules of the other lists do not apply
        /// here.
        /// </summary>
        public PagingDataSet<Comment> GetUserComments(long? referenceOwnerId, long? userId, string referenceTenantTypeId, DateTime? startDate, DateTime? endDate, int pageIndex)
        {
            return GetCommentsForAdmin(referenceTenantTypeId, userId, startDate, endDate, DefaultPageSize, pageIndex, referenceOwnerId);
        }

        public PagingDataSet<Comment> GetCommentsForAdmin(string referenceTenantTypeId, long? userId, DateTime? startDate, DateTime? endDate, int pageSize, int pageIndex)
        {
            return GetCommentsForAdmin(referenceTenantTypeId, userId, startDate, endDate, pageSize, pageIndex, null);
        }

        /// <summary>
        /// The date range is half-open, from startDate inclusive to endDate exclusive. Each null
        /// argument or empty tenant type drops its filter.
        /// </summary>
        private PagingDataSet<Comment> GetCommentsForAdmin(string referenceTenantTypeId, long? userId, DateTime? startDate, DateTime? endDate, int pageSize, int pageIndex, long? referenceOwnerId)
        {
            var sql = Sql.Builder;
            if (referenceOwnerId.HasValue)
                sql.Where("ReferenceOwnerId = @0", referenceOwnerId.Value);
            if (userId.HasValue)
                sql.Where("UserId = @0", userId.Value);
            if (!string.IsNullOrEmpty(referenceTenantTypeId))
                sql.Where("ReferenceTenantTypeId = @0", referenceTenantTypeId);
            if (startDate.HasValue)
                sql.Where("DateCreated >= @0", startDate.Value);
            if (endDate.HasValue)
                sql.Where("DateCreated < @0", endDate.Value);
            sql.OrderBy("Id DESC");
            return GetPagingEntities(pageSize, pageIndex, sql);
        }

        public IEnumerable<Comment> GetComments(long referenceId, string referenceTenantTypeId, OrderBy orderBy)
        {
            var sql = Sql.Builder.Where("ReferenceId = @0", referenceId)
                .Where("ReferenceTenantTypeId = @0", referenceTenantTypeId)
                .OrderBy(OrderClause(orderBy));
            return CreateDAO().Fetch<Comment>(sql);
        }

        /// <summary>
        /// The count is the number of root comments that come before commentId in the chosen order.
        /// Example: 45 before it gives 45/20 + 1 = 3, so the 46th comment is on page 3 (items 41 to
        /// 60). An id that does not exist still yields a page.
        /// </summary>
        public int GetPageIndexInRootComments(long commentId, string referenceTenantTypeId, long referenceId, OrderBy sortBy)
        {
            var sql = Sql.Builder.Append("SELECT COUNT(*) FROM Comment")
                .Where("ReferenceId = @0", referenceId)
                .Where("ReferenceTenantTypeId = @0", referenceTenantTypeId)
                .Where("ParentId = 0")
                .Where(IsAscending(sortBy) ? "Id < @0" : "Id > @0", commentId);
            return CreateDAO().ExecuteScalar<int>(sql) / DefaultPageSize + 1;
        }

        /// <summary>
        /// Same page arithmetic as for roots, counted among the replies of ParentId.
        /// </summary>
        public int GetPageIndexInChildComments(long commentId, long ParentId, OrderBy sortBy)
        {
            var sql = Sql.Builder.Append("SELECT COUNT(*) FROM Comment")
                .Where("ParentId = @0", ParentId)
                .Where(IsAscending(sortBy) ? "Id < @0" : "Id > @0", commentId);
            return CreateDAO().ExecuteScalar<int>(sql) / DefaultPageSize + 1;
        }

        public IEnumerable<string> GetTenantTypes()
        {
            return CreateDAO().Fetch<string>(Sql.Builder.Append("SELECT DISTINCT ReferenceTenantTypeId FROM Comment"));
        }

        /// <summary>
        /// A missing comment gives an empty string, and Body is returned as stored.
        /// </summary>
        public string GetResolvedBody(long commentId)
        {
            Comment comment = Get(commentId);
            return comment == null ? string.Empty : comment.Body;
        }

        /// <summary>
        /// One query runs per date. Day gives the window from d to d plus one day, and any other
        /// StatisticType gives d to d plus one month. Results keep the order of the input dates.
        /// </summary>
        public IEnumerable<int> GetCommentCount(IEnumerable<DateTime> dateTimes, StatisticType statisticType)
        {
            var counts = new List<int>();
            foreach (DateTime dateTime in dateTimes)
            {
                DateTime end = statisticType == StatisticType.Day ? dateTime.AddDays(1) : dateTime.AddMonths(1);
                counts.Add(CreateDAO().ExecuteScalar<int>(Sql.Builder.Append("SELECT COUNT(*) FROM Comment WHERE DateCreated >= @0 AND DateCreated < @1", dateTime, end)));
            }
            return counts;
        }

        /// <summary>
        /// Only comments created strictly before datetime are counted.
        /// </summary>
        public int GetTotalCommontCount(DateTime datetime)
        {
            return CreateDAO().ExecuteScalar<int>(Sql.Builder.Append("SELECT COUNT(*) FROM Comment WHERE DateCreated < @0", datetime));
        }

        /// <summary>
        /// There is no ParentId filter, so roots and replies are both counted.
        /// </summary>
        public int GetCommentCount(long referenceId, string referenceTenantTypeId)
        {
            return CreateDAO().ExecuteScalar<int>(Sql.Builder.Append("SELECT COUNT(*) FROM Comment WHERE ReferenceId = @0 AND ReferenceTenantTypeId = @1", referenceId, referenceTenantTypeId));
        }
    }
}
