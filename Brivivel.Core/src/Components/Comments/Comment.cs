/*
 * Defines the Comment entity, stored in the Comment table with an auto-increment Id, and extension
 * methods that load data related to a comment when asked. ParentId links a reply to its parent
 * comment and ReplyId to the comment it answers, while ReferenceId and ReferenceTenantTypeId
 * identify the object being commented on. The extension methods keep no state. Each one resolves
 * UserService, CommentService or a tenant-specific URL getter from DIContainer at call time, so
 * those services must be registered before the methods are used.
 */
using Brivivel.Caching;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Data;
using Brivivel.Database;
using Brivivel.Database.Entities;
using Brivivel.Database.Paging;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;
using Brivivel.Environment;
using Brivivel.Events;
using Brivivel.Search;
using System;
namespace Brivivel.Core.Components.Comments
{
    /// <summary>
    /// 评论
    /// </summary>
    [Serializable]
    [PrimaryKey("Id", autoIncrement = true)]
    [TableName("Comment")]
    [CacheSetting(true, PropertyNamesOfArea = "ReferenceId,UserId,ReferenceOwnerId,ParentId")]
    public class Comment : SerializablePropertiesBase, IEntity
    {
        /// <summary>
        /// 评论Id
        /// </summary>
        public long Id { get; protected set; }

        /// <summary>
        /// 父评论Id。指回复的是哪一条评论，如果是直接的评论，此项为0
        /// </summary>
        public long ParentId { get; set; }

        /// <summary>
        /// 回复评论Id。回复人回复的是父评论，如果回复的父评论，此项为0
        /// </summary>
        public long ReplyId { get; set; }

        /// <summary>
        /// 评论的对象Id，如活动id。
        /// </summary>
        public long ReferenceId { get; set; }

        /// <summary>
        /// 数据所属的租户类型
        /// </summary>
        public string ReferenceTenantTypeId { get; set; }
        /// <summary>
        /// 评论对象的拥有者
        /// </summary>
        public long ReferenceOwnerId { get; set; }

        /// <summary>
        /// 评论回复创建者的Id
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 评论回复创建者名称
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// 评论回复内容
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// 子回复数量
        /// </summary>
        public int ChildCount { get; set; }

        /// <summary>
        /// 评论回复创建日期
        /// </summary>
        public DateTime DateCreated { get; set; }

        /// <summary>
        /// 附件Id，多个用逗号隔开
        /// </summary>
        public string AttachmentIds { get; set; }


        /// <summary>
        /// 对谁进行评论AtUser
        /// </summary>
        [Ignore]
        public string AtUser
        {
            // AtUser carries [Ignore], so it has no column of its own; its value is kept in the
            // extended property bag inherited from SerializablePropertiesBase under the key
            // "AtUser". CommentService.Create fills it with a JSON object of the ids mentioned in
            // the body.
            get { return GetExtendedProperty<string>("AtUser"); }
            set { SetExtendedProperty("AtUser", value); }
        }

        /// <summary>
        /// Object的克隆方法，创建一个新的、成员变量一致的对象
        /// </summary>
        /// <returns></returns>
        public Comment Clone()
        {
            // MemberwiseClone makes a shallow copy: value members such as Id and ChildCount are
            // copied, while reference-typed fields are shared with the original object.
            return (Comment)this.MemberwiseClone();
        }
        object IEntity.EntityId
        {
            // Id is exposed through an explicit IEntity implementation, so it is visible only when
            // the comment is treated as an IEntity, and the long is boxed into an object.
            get { return Id; }
        }
    }

    public static class CommentExtensions
    {
        /// <summary>
        /// 评论回复创建者
        /// </summary>
        public static User User(this Comment comment)
        {
            // The service is resolved again on every call, so each call repeats the container
            // lookup.
            var userService = DIContainer.Resolve<UserService>();
            return userService.GetUser(comment.UserId);
        }

        /// <summary>
        /// 获取解析过后的评论回复内容
        /// </summary>
        public static string GetResolvedBody(this Comment comment)
        {
            var commentService = DIContainer.Resolve<CommentService>();
            return commentService.GetResolvedBody(comment.Id);
        }


        /// <summary>
        /// 根据被回复者Id匹配一个完整的User对象
        /// </summary>        
        public static User ToUser(this long toUserId)
        {
            var userService = DIContainer.Resolve<UserService>();
            return userService.GetUser(toUserId);
        }

        /// <summary>
        /// 回复的哪一条评论，如果是直接的评论，此项为null
        /// </summary>
        public static Comment GetReplyComment(this Comment comment)
        {
            // A ReplyId of zero or below means the comment answers no specific comment, so the
            // method returns null without resolving the service.
            if (comment.ReplyId <= 0) return null;
            var commentService = DIContainer.Resolve<CommentService>();
            return commentService.Get(comment.ReplyId);
        }

        /// <summary>
        /// 获取评论链接地址
        /// </summary>
        public static string GetCommentDetailUrl(this Comment comment)
        {
            // The tenant type id selects the URL getter, and an empty string is returned rather
            // than null when no getter is registered for it.
            var commentUrlGetter = CommentUrlGetterFactory.Get(comment.ReferenceTenantTypeId);
            if (commentUrlGetter != null)
                return commentUrlGetter.GetCommentDetailUrl(comment.ReferenceId, comment.Id, comment.ReferenceOwnerId);
            return string.Empty;
        }
        /// <summary>
        /// 获取实体链接地址
        /// </summary>
        public static string GetCommentedObjectUrl(this Comment comment)
        {
            // The lookup matches GetCommentDetailUrl, but here the URL is taken from the commented
            // object that the getter builds from ReferenceId.
            var commentUrlGetter = CommentUrlGetterFactory.Get(comment.ReferenceTenantTypeId);
            if (commentUrlGetter != null)
                return commentUrlGetter.GetCommentedObject(comment.ReferenceId).DetailUrl;
            return string.Empty;
        }


        /// <summary>
        /// 获取子回复
        /// </summary>
        public static PagingDataSet<Comment> GetChildComments(this Comment comment, int pageIndex, OrderBy orderBy)
        {
            var commentService = DIContainer.Resolve<CommentService>();
            // This comment's Id is passed as parentId, and paging and ordering are left to
            // CommentService.GetChildComments.
            return commentService.GetChildComments(comment.Id, pageIndex, orderBy);
        }
    }
}
