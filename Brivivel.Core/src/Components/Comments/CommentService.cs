/*
 * Coordinates comment writes and reads over ICommentRepository and keeps the comment counters in
 * step with inserts and deletes. For a reply, Create and Delete adjust the parent's ChildCount;
 * for a comment with no parent, they adjust the CountService tally of the commented object. Both
 * then raise an EventBus<Comment> After event, which modules such as the point handler consume.
 * The read methods pass straight through to the repository. The properties commentRepository,
 * bodyProcessor, countService and tenantTypeService are assigned from outside and must be set
 * before the methods that use them run.
 */
using Brivivel.Caching;
using Brivivel.Core.Components.Comments.Repositories;
using Brivivel.Core.Components.Counting;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Data;
using Brivivel.Core.TenantTypes;
using Brivivel.Database;
using Brivivel.Database.Paging;
using Brivivel.Database.Repositories;
using Brivivel.Events;
using Brivivel.Search;
using System;
using System.Collections.Generic;
using System.Web.Helpers;
using Brivivel.Core.Components.KnowledgeManagement;

namespace Brivivel.Core.Components.Comments
{
    /// <summary>
    /// 表示评论回复操作的服务。
    /// </summary>
    public class CommentService : IDeleteDataService
    {
        /// <summary>
        /// 获取评论回复持久化存储的服务访问接口。
        /// </summary>
        public ICommentRepository commentRepository { get; set; }
        /// <summary>
        /// Only Create uses this property, to pull mentioned user and organization ids out of the
        /// body.
        /// </summary>
        public AtUserBodyProcessor bodyProcessor { get; set; }
        /// <summary>
        /// Holds the number of root comments per commented object, keyed by the Comment tenant
        /// type. Create adds 1 and Delete subtracts 1.
        /// </summary>
        public CountService countService { get; set; }
        /// <summary>
        /// 创建一个评论回复。
        /// </summary>
        /// <param name="comment">要创建的评论回复。</param>
        public bool Create(Comment comment)
        {
            List<long> userIds = new List<long>();
            List<long> groupIds = new List<long>();
            List<long> projectIds = new List<long>();
            List<long> organizationIds = new List<long>();
            Dictionary<string, List<long>> ids = new Dictionary<string, List<long>>();
            // The out parameters replace the user and organization lists created above with the
            // lists the processor returns.
            bodyProcessor.GetAtIds(comment.Body, out userIds, out organizationIds);

            if (userIds.Count > 0)
            {
                ids["user"] = userIds;
            }
            if (groupIds.Count > 0)
            {
                ids["group"] = groupIds;
            }
            if (projectIds.Count > 0)
            {
                ids["project"] = projectIds;
            }
            if (organizationIds.Count > 0)
            {
                ids["organization"] = organizationIds;
            }
            // Only non-empty lists are written, and AtUser stays unchanged when the body mentions
            // nobody. For example, mentions of users 3 and 5 with no organizations give ids =
            // {"user": [3,5]}, which is encoded as {"user":[3,5]}.
            if (ids.Count > 0)
            {
                comment.AtUser = Json.Encode(ids);
            }

            // The creation time is always overwritten with the current UTC time, whatever value
            // the caller set.
            comment.DateCreated = DateTime.UtcNow;
            // Insert returns the new key as an object. A key that converts to 0 or less counts as
            // failure, and in that case no counter changes and no event is raised.
            var id = Convert.ToInt64(commentRepository.Insert(comment));
            if (id > 0)
            {
                // A reply adds one to its parent's ChildCount. When no comment is found for
                // ParentId, the new comment counts as a root comment, and the object's count in
                // CountService rises by 1 instead, so CountService counts root comments only.
                var parentComment = Get(comment.ParentId);
                if (parentComment != null)
                {
                    parentComment.ChildCount += 1;
                    commentRepository.Update(parentComment);
                }
                if (parentComment == null)
                {
                    countService.ChangeCount(TenantTypeIds.Instance().Comment(), comment.ReferenceId, comment.ReferenceTenantTypeId, 1);
                }
                // The event fires only after the counters are updated and carries the Create
                // operation type. CommentPointEventModule handles it to award points.
                EventBus<Comment>.Instance().OnAfter(comment, new CommonEventArgs(EventOperationType.Instance().Create()));
            }
            return id > 0;
        }

        /// <summary>
        /// 把指定的评论回复删除。
        /// </summary>
        /// <param name="comment">要删除的评论回复。</param>
        public int Delete(Comment comment)
        {
            int result = 0;
            // A null comment returns 0 and changes neither the counters nor the event bus.
            if (comment != null)
            {
                result = commentRepository.Delete(comment);
                // The counter changes mirror Create: the parent loses one ChildCount, or, for a
                // root comment, the object's count in CountService falls by 1.
                if (result > 0)
                {
                    //得到要被删除的实体的父评论
                    var parentComment = Get(comment.ParentId);
                    if (parentComment != null)
                    {
                        //修改其父级回复的回复数量
                        parentComment.ChildCount -= 1;
                        commentRepository.Update(parentComment);
                    }
                    if (parentComment == null)
                    {
                        countService.ChangeCount(TenantTypeIds.Instance().Comment(), comment.ReferenceId, comment.ReferenceTenantTypeId, -1);
                    }
                    // The event carries the Delete operation type, so handlers such as the point
                    // module can deduct points.
                    EventBus<Comment>.Instance().OnAfter(comment, new CommonEventArgs(EventOperationType.Instance().Delete()));
                }
            }
            return result;
        }

        /// <summary>
        /// 把指定的评论回复删除。
        /// </summary>
        /// <param name="id">要删除的评论回复的Id。</param>
        public int Delete(long id)
        {
            // The entity is loaded first because the counter and event steps need its ParentId,
            // ReferenceId and UserId. An id with no stored comment gives null, and the overload
            // then returns 0.
            var model = commentRepository.Get(id);
            return Delete(model);
        }


        /// <summary>
        /// 把多个指定评论回复删除。
        /// </summary>
        /// <param name="ids">一个Id集合，该集合包含了要删除的所有评论回复的Id。</param>
        public int Delete(IEnumerable<long> ids)
        {
            var count = 0;
            if (ids != null)
            {
                // Each id runs the full single-delete path, so counters and events are updated per
                // comment. The result is the sum of the per-id results, and a null collection
                // returns 0.
                foreach (var id in ids)
                {
                    count += this.Delete(id);
                }
            }
            return count;
        }

        /// <summary>
        /// 获取指定的评论回复。
        /// </summary>
        /// <param name="id">要获取的评论回复的Id。</param>
        public Comment Get(long id)
        {
            return commentRepository.Get(id);
        }

        /// <summary>
        /// 根据对象的Id和租户类型Id获取该对象的根评论 
        /// </summary>
        /// <param name="referenceTenantTypeId">关联对象的租户类型</param>
        /// <param name="referenceId">对象的Id</param>
        public PagingDataSet<Comment> GetRootComments(string referenceTenantTypeId, long referenceId, int pageIndex, OrderBy sortBy)
        {
            return commentRepository.GetRootComments(referenceTenantTypeId, referenceId, pageIndex, sortBy);
        }
        /// <summary>
        /// 根据对象的Id和租户类型Id获取该对象的根评论 
        /// </summary>
        /// <param name="referenceTenantTypeId">关联对象的租户类型</param>
        /// <param name="referenceId">对象的Id</param>
        public PagingDataSet<Comment> GetRootComments(string referenceTenantTypeId, long referenceId, int pageSize, int pageIndex, OrderBy sortBy)
        {
            return commentRepository.GetRootComments(referenceTenantTypeId, referenceId, pageSize, pageIndex, sortBy);
        }
        /// <summary>
        /// 根据父评论的Id获取其所有的子评论（包括所有回复的评论）
        /// </summary>
        /// <param name="parentId">父评论Id</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortBy">排序方式</param>
        public PagingDataSet<Comment> GetChildComments(long parentId, int pageIndex, OrderBy sortBy)
        {
            return commentRepository.GetChildComments(parentId, pageIndex, sortBy);
        }

        /// <summary>
        /// 根据拥有者的Id获取该拥有者的所有评论
        /// </summary>
        public PagingDataSet<Comment> GetOwnerComments(long referenceOwnerId, string referenceTenantTypeId, DateTime? startDate, DateTime? endDate, int pageIndex)
        {
            // Owner and author queries share GetUserComments. This method passes the owner id
            // first and null for the user id, and GetUserComments below does the reverse.
            return commentRepository.GetUserComments(referenceOwnerId, null, referenceTenantTypeId, startDate, endDate, pageIndex);

        }

        /// <summary>
        /// 根据用户的Id获取该用户的评论
        /// </summary>
        public PagingDataSet<Comment> GetUserComments(long userId, string referenceTenantTypeId, DateTime? startDate, DateTime? endDate, int pageIndex)
        {
            return commentRepository.GetUserComments(null, userId, referenceTenantTypeId, startDate, endDate, pageIndex);

        }
        /// <summary>
        /// 获得指定租户类型下的评论
        /// </summary>
        /// <param name="referenceTenantTypeId">租户类型</param>
        /// <param name="userId">评论发起者Id</param>
        /// <returns>评论</returns>
        public PagingDataSet<Comment> GetCommentsForAdmin(string referenceTenantTypeId, long? userId, DateTime? startDate, DateTime? endDate, int pageSize, int pageIndex)
        {
            return commentRepository.GetCommentsForAdmin(referenceTenantTypeId, userId, startDate, endDate, pageSize, pageIndex);
        }
        /// <summary>
        /// 回复者对评论的回复，第一次加载的时候全部加载
        /// </summary>
        /// <param name="referenceId">被评论对象Id</param>
        /// <param name="referenceTenantTypeId">被评论对象的租户类型</param>
        /// <param name="orderBy">排序方式</param>
        public IEnumerable<Comment> GetComments(long referenceId, string referenceTenantTypeId, OrderBy orderBy = OrderBy.DESC)
        {
            return commentRepository.GetComments(referenceId, referenceTenantTypeId, orderBy);
        }
        /// <summary>
        /// 获取指定的评论在根评论集合内的索引位置（评论的分页用）
        /// </summary>
        public int GetPageIndexInRootComments(long commentId, string referenceTenantTypeId, long referenceId, OrderBy sortBy = OrderBy.DESC)
        {
            return commentRepository.GetPageIndexInRootComments(commentId, referenceTenantTypeId, referenceId, sortBy);
        }
        /// <summary>
        /// 获取指定的评论在指定的父评论（parentId 对应的评论）集合内的索引位置（评论的分页用）
        /// </summary>
        public int GetPageIndexInChildComments(long commentId, long parentId, OrderBy sortBy)
        {
            return commentRepository.GetPageIndexInChildComments(commentId, parentId, sortBy);
        }
        /// <summary>
        /// 获取评论的所有租户类型
        /// </summary>
        public IEnumerable<string> GetTenantTypes()
        {
            return commentRepository.GetTenantTypes();
        }

        /// <summary>
        /// 获取解析过后的评论回复内容
        /// </summary>
        public string GetResolvedBody(long commentId)
        {
            // The resolved body comes from the repository; bodyProcessor is not involved here.
            return commentRepository.GetResolvedBody(commentId);
        }

        public int GetCommentCount(long referenceId, string referenceTenantTypeId)
        {
            return commentRepository.GetCommentCount(referenceId, referenceTenantTypeId);
        }

        /// <summary>
        /// 获取指定日期的评论数量
        /// </summary>
        /// <param name="dateTimes"></param>
        /// <returns></returns>
        public IEnumerable<int> GetCommentCount(IEnumerable<DateTime> dateTimes, StatisticType statisticType)
        {
            return commentRepository.GetCommentCount(dateTimes, statisticType);
        }


        /// <summary>
        /// 获取指定日期之前的数据总量
        /// </summary>
        /// <param name="datetime"></param>
        /// <returns></returns>
        public int GetTotalCommontCount(DateTime datetime)
        {
            return commentRepository.GetTotalCommontCount(datetime);
        }

        public TenantTypeService tenantTypeService { get; set; }
        /// <summary>
        /// 删除没有祖先的数据
        /// </summary>
        public void DeleteUselessData()
        {
            // The table and column names must match the TableName attribute on Comment and its
            // ReferenceId and ReferenceTenantTypeId properties, because tenantTypeService works on
            // them by name.
            tenantTypeService.DeleteUselessData("Comment", "ReferenceId", "ReferenceTenantTypeId");
        }

        public UserService userService { get; set; }
        /// <summary>
        /// 删除用户相关的数据
        /// </summary>
        /// <param name="userId"></param>
        public void DeleteUserData(long userId)
        {
            // This calls the repository directly, so unlike Delete(Comment) it changes no counters
            // and raises no events.
            commentRepository.DeleteUserComments(userId, false);
        }


        public void TakeoverUserData(long fromUserId, long toUserId)
        {
            // The call passes true where DeleteUserData passes false, and like that method it
            // skips the counter and event steps of Delete.
            commentRepository.DeleteUserComments(fromUserId, true);//由于多租户数据可能存在联合主键无法通过接管解决冲突，因此这里直接删除
        }
    }
}
