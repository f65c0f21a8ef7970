/*
 * Coordinates the lifecycle of tags and of their links to other objects, using repositories that
 * are filled through property injection. Tags form a tree: CreateTag and MoveTag keep each tag's
 * Depth and Path consistent with its parent, and the read methods pass through to the cached
 * repository lookups. Links are kept as TagReference rows. When the linked object is a user, a
 * TagReferenceRecord also logs who made the link. Creating, updating or deleting tags and
 * references raises EventBus OnAfter events, and deleting a tag first requires it to have no
 * children, then removes its references and records.
 */
using Brivivel.Core.Components.Tags.Repositories;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Data;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.Paging;
using Brivivel.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brivivel.Core.Components.Tags
{
    public class TagService : IDeleteDataService
    {
        public ITagRepository tagRepository { get; set; }

        public ITagReferenceRepository tagReferenceRepository { get; set; }

        public ITagReferenceRecordRepository tagReferenceRecordRepository { get; set; }

        public TenantTypeService tenantTypeService { get; set; }

        public UserService userService { get; set; }

        #region 操作标签
        /// <summary>
        /// 创建标签
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public long CreateTag(Tag tag)
        {
            // The name is trimmed before the duplicate check, so " cat" and "cat" collide.
            tag.TagName = tag.TagName.Trim();
            // An existing tag with the same name, owner and tenant type makes this return 0
            // without inserting anything; callers treat 0 as "not created".
            if (Get(tag.TagName, tag.OwnerId, tag.TenantTypeId) != null)
            {
                return 0;
            }
            // ParentId must refer to an existing tag. A parent with Id 7, Depth 1 and Path "/3/"
            // gives the new tag Depth 2 and Path "/3/7/", because the parent's id is appended to
            // the parent's own path.
            if (tag.ParentId != 0)
            {
                var parentTag = this.tagRepository.Get(tag.ParentId);
                tag.Depth = parentTag.Depth + 1;
                tag.Path = parentTag.Path + parentTag.Id + "/";
            }
            else
            {
                // Top-level tags have Depth 0 and the Path "/", so GetParentTags finds no
                // ancestors for them.
                tag.Depth = 0;
                tag.Path = "/";
            }
            tag.DateCreated = DateTime.UtcNow;
            var tagId = Convert.ToInt64(tagRepository.Insert(tag));
            if (tagId > 0)
            {
                EventBus<Tag>.Instance().OnAfter(tag, new CommonEventArgs(EventOperationType.Instance().Create()));
                tag.Id = tagId;
                // DisplayOrder is set to the new id, so under the ascending DisplayOrder sorts a
                // new tag comes after its older siblings. This needs a second write because the id
                // is only known after the insert.
                tag.DisplayOrder = tagId;
                tagRepository.Update(tag);
            }
            return tagId;
        }

        /// <summary>
        /// 更新标签
        /// </summary>
        /// <param name="tag"></param>
        public void UpdateTag(Tag tag)
        {
            // The name is trimmed here as well, so every save path stores trimmed names.
            tag.TagName = tag.TagName.Trim();
            tagRepository.Update(tag);
            EventBus<Tag>.Instance().OnAfter(tag, new CommonEventArgs(EventOperationType.Instance().Update()));
        }

        /// <summary>
        /// 移动标签
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="parentTagId"></param>
        public void MoveTag(long tagId, long parentTagId)
        {
            // When the target parent does not exist, the method does nothing.
            var parentTag = this.tagRepository.Get(parentTagId);
            if (parentTag == null)
            {
                return;
            }
            // With includeSelf true, the tree's single root is the tag itself, and the depth-first
            // order puts it at position 0, followed by its whole subtree.
            var tags = this.GetTagTree(tagId, true);
            if (tags == null || tags.Count() == 0)
            {
                return;
            }
            var tag = tags.ElementAt<Tag>(0);
            int depth = tag.Depth;
            string path = tag.Path;
            // Only the moved tag gets a new ParentId; its descendants keep their parents and have
            // only Depth and Path rewritten.
            tag.ParentId = parentTag.Id;
            foreach (var item in tags)
            {
                // Every depth shifts by the same amount. Take tag 9 with Depth 1 and Path "/3/",
                // moved under tag 5 with Depth 0 and Path "/". Tag 9 gets 1-1+0+1 = 1, and its
                // child at Depth 2 keeps 2.
                item.Depth = item.Depth - depth + parentTag.Depth + 1;
                // The old path prefix is cut off and the new parent's path is put in its place:
                // "/3/9/".Substring(3) gives "9/", so tag 9's child becomes "/5/9/" and tag 9
                // itself becomes "/5/".
                item.Path = parentTag.Path + parentTag.Id + "/" + item.Path.Substring(path.Length);
                // Each tag is saved through UpdateTag, so an Update event fires for every tag in
                // the moved subtree.
                UpdateTag(item);
            }
        }

        /// <summary>
        /// 删除标签
        /// </summary>
        /// <param name="tagId"></param>
        /// <returns></returns>
        public bool DeleteTag(long tagId)
        {
            var tag = tagRepository.Get(tagId);
            return DeleteTag(tag);
        }

        /// <summary>
        /// 删除标签
        /// 如果有子标签，则不能直接删除
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public bool DeleteTag(Tag tag)
        {
            if (tag == null)
            {
                return false;
            }
            // A tag that still has children is never deleted; the caller gets false and must
            // remove or move the children first.
            var childTags = GetChildTags(tag.Id);
            if (childTags != null && childTags.Count() > 0)
            {
                return false;
            }
            int affectedRows = tagRepository.Delete(tag);
            // Cleanup runs only when a row was actually deleted. References are removed first,
            // each raising its own Delete event, then the usage records, and the tag's Delete
            // event comes last.
            if (affectedRows > 0)
            {
                DeleteTagReference(tag.Id);/* 删除标签关联 */

                tagReferenceRecordRepository.DeleteTagReferenceRecord(tag.Id);/* 删除标签使用记录 */

                EventBus<Tag>.Instance().OnAfter(tag, new CommonEventArgs(EventOperationType.Instance().Delete()));

                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取标签
        /// </summary>
        /// <param name="tagId"></param>
        /// <returns></returns>
        public Tag Get(long tagId)
        {
            return tagRepository.Get(tagId);
        }

        /// <summary>
        /// 获取标签
        /// </summary>
        /// <param name="tagName"></param>
        /// <param name="ownerId"></param>
        /// <returns></returns>
        public Tag Get(string tagName, long? ownerId = null, string tenantTypeId = null)
        {
            return tagRepository.Get(tagName, ownerId, tenantTypeId);
        }

        /// <summary>
        /// 获取标签
        /// </summary>
        /// <param name="tagIds"></param>
        /// <returns></returns>
        public IEnumerable<Tag> Gets(IEnumerable<long> tagIds)
        {
            // Loads tags by id through the repository's own lookup.
            return tagRepository.PopulateEntitiesByEntityIds(tagIds);
        }

        /// <summary>
        /// 获取所有标签
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public PagingDataSet<Tag> Gets(int pageSize, int pageIndex)
        {
            // No filters are passed, so this pages through every tag; the searcher uses it to
            // rebuild its index.
            return tagRepository.Gets(null, null, pageSize, pageIndex);
        }

        /// <summary>
        /// 获取标签
        /// 按关键词
        /// </summary>
        /// <param name="keyWords"></param>
        /// <returns></returns>
        public IEnumerable<Tag> Gets(string keyWords, string tenantTypeId = null)
        {
            // All matches are fetched as a single page of int.MaxValue and sorted by Depth, so the
            // first element has the smallest depth.
            var tags = tagRepository.Gets(keyWords, tenantTypeId, int.MaxValue, 1).OrderBy(n => n.Depth).ToList();
            if (tags == null || tags.Count() == 0)
            {
                return new List<Tag>();
            }
            Tag tempTag = tags.ElementAt<Tag>(0);
            // Only matches at that smallest depth become roots. A deeper match appears only if its
            // parent is also among the matches. For example, if "cat" matches at Depth 0 and
            // "catfish" at Depth 2 under a parent that does not match, "catfish" is left out.
            var tempResults = tags.Where(n => n.Depth == tempTag.Depth).OrderByDescending(n => n.DisplayOrder);
            // This is the same stack walk as in GetTagTree: depth-first, with siblings in
            // ascending DisplayOrder and each tag removed once it is queued, so no tag is added
            // twice.
            var stack = new Stack<Tag>(tempResults);
            foreach (var tempResult in tempResults)
            {
                tags.Remove(tempResult);
            }
            var results = new List<Tag>();
            while (stack.Count() > 0)
            {
                var tag = stack.Pop();
                results.Add(tag);
                var resultsByParentId = tags.Where(n => n.ParentId == tag.Id).OrderByDescending(n => n.DisplayOrder);
                foreach (var result in resultsByParentId)
                {
                    stack.Push(result);
                    tags.Remove(result);
                }
            }
            return results;
        }

        /// <summary>
        /// 获取子标签
        /// </summary>
        /// <param name="tagId"></param>
        /// <returns></returns>
        public IEnumerable<Tag> GetChildTags(long tagId)
        {
            return tagRepository.GetChildTags(tagId);
        }

        /// <summary>
        /// 获取父标签
        /// </summary>
        /// <param name="tagId"></param>
        /// <returns></returns>
        public IEnumerable<Tag> GetParentTags(long tagId)
        {
            return tagRepository.GetParentTags(tagId);
        }

        /// <summary>
        /// 获取兄弟标签
        /// </summary>
        /// <param name="tagId"></param>
        /// <returns></returns>
        public IEnumerable<Tag> GetBrotherTags(long tagId)
        {
            return tagRepository.GetBrotherTags(tagId);
        }

        /// <summary>
        /// 获取标签树
        /// </summary>
        /// <param name="parentTagId"></param>
        /// <param name="includeSelf"></param>
        /// <returns></returns>
        public IEnumerable<Tag> GetTagTree(long parentTagId = 0, bool includeSelf = false)
        {
            return tagRepository.GetTagTree(parentTagId, includeSelf);
        }
        #endregion

        #region 操作标签关联
        /// <summary>
        /// 为指定的对象创建标签
        /// </summary>
        /// <param name="referenceId"></param>
        /// <param name="referenceTenantTypeId"></param>
        /// <param name="tagNames"></param>
        /// <param name="tenantTypeId"></param>
        public void AddTagReference(long referenceId, string referenceTenantTypeId, IEnumerable<string> tagNames, long userCreatedId, long? ownerId = null, string tenantTypeId = null)
        {
            // Names that are empty after trimming are skipped; each remaining name is linked
            // separately.
            foreach (var tagName in tagNames)
            {
                if (!string.IsNullOrEmpty(tagName.Trim()))
                {
                    AddTagReference(referenceId, referenceTenantTypeId, tagName, userCreatedId, ownerId, tenantTypeId);
                }
            }
        }

        /// <summary>
        /// 为指定的对象创建标签
        /// </summary>
        /// <param name="referenceId"></param>
        /// <param name="tagName"></param>
        /// <param name="referenceTenantTypeId"></param>
        /// <param name="tenantTypeId"></param>
        public void AddTagReference(long referenceId, string referenceTenantTypeId, string tagName, long userCreatedId, long? ownerId = null, string tenantTypeId = null)
        {
            tagName = tagName.Trim();
            // A missing tag for this name, owner and tenant type is created on the fly as a
            // top-level tag (ParentId 0), then reloaded by its new id so the link uses the stored
            // entity.
            var tag = Get(tagName, ownerId, tenantTypeId);/* 如果没有的话，创建该标签 */
            if (tag == null)
            {
                var tagId = CreateTag(new Tag()
                {
                    Description = string.Empty,
                    DisplayOrder = 0,
                    OwnerId = ownerId,
                    ParentId = 0,
                    TagName = tagName,
                    TenantTypeId = tenantTypeId,
                    UserCreated = userCreatedId
                });
                tag = Get(tagId);
            }
            /* 创建标签关联 */
            AddTagReference(tag, referenceId, referenceTenantTypeId);
        }

        /// <summary>
        /// 为指定的对象创建标签
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="referenceId"></param>
        /// <param name="referenceTenantTypeId"></param>
        private void AddTagReference(Tag tag, long referenceId, string referenceTenantTypeId)
        {
            // The link is written first; the usage record and the event depend on it.
            tagReferenceRepository.AddTagReference(tag, referenceId, referenceTenantTypeId);

            // Only links whose target is of the user tenant type get a usage record, and that
            // record names the user in the current UserContext rather than userCreatedId.
            if (referenceTenantTypeId == TenantTypeIds.Instance().User())
            {/* 如果标签是关联用户的，则创建一条记录 */
                CreateTagReferenceRecord(tag.Id, referenceId, referenceTenantTypeId, UserContext.CurrentUser.UserId);
            }
            // The reference is read back by tag, target id and target type, so the Create event
            // carries the stored row.
            var tagReference = tagReferenceRepository.Get(tag.Id, referenceId, referenceTenantTypeId);
            EventBus<TagReference>.Instance().OnAfter(tagReference, new CommonEventArgs(EventOperationType.Instance().Create()));
        }

        /// <summary>
        /// 删除标签关联
        /// </summary>
        /// <param name="tagReference"></param>
        private void DeleteTagReference(TagReference tagReference)
        {
            tagReferenceRepository.Delete(tagReference);

            EventBus<TagReference>.Instance().OnAfter(tagReference, new CommonEventArgs(EventOperationType.Instance().Delete()));
        }

        /// <summary>
        /// 删除标签关联
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="referenceId"></param>
        /// <param name="referenceTenantTypeId"></param>
        public void DeleteTagReference(long tagId, long referenceId, string referenceTenantTypeId)
        {
            // Removes both the link, raising its Delete event, and the usage records for the same
            // tag, target and target type.
            var tagReference = tagReferenceRepository.Get(tagId, referenceId, referenceTenantTypeId);
            DeleteTagReference(tagReference);

            tagReferenceRecordRepository.DeleteTagReferenceRecord(tagId, referenceId, referenceTenantTypeId);/* 删除标签使用记录 */
        }

        /// <summary>
        /// 删除标签关联
        /// </summary>
        /// <param name="referenceId"></param>
        /// <param name="referenceTenantTypeId"></param>
        public void DeleteTagReference(long referenceId, string referenceTenantTypeId)
        {
            // Removes every link of one target object, one Delete event per link. Usage records
            // are not touched here.
            var tagReferences = GetTagReferences(referenceId, referenceTenantTypeId);
            foreach (var tagReference in tagReferences)
            {
                DeleteTagReference(tagReference);
            }
        }

        /// <summary>
        /// 删除标签关联
        /// </summary>
        /// <param name="tagId"></param>
        public void DeleteTagReference(long tagId)
        {
            // Passing null as the type and int.MaxValue as the page size collects the tag's links
            // to targets of every type in a single page.
            var tagReferences = tagReferenceRepository.GetPagingTagReferences(tagId, null, int.MaxValue, 1);
            foreach (var tagReference in tagReferences)
            {
                DeleteTagReference(tagReference);
            }
        }

        /// <summary>
        /// 获取标签关联
        /// </summary>
        /// <param name="tagReferId"></param>
        /// <returns></returns>
        public TagReference GetTagReference(long tagReferId)
        {
            return tagReferenceRepository.Get(tagReferId);
        }

        /// <summary>
        /// 获取标签关联
        /// </summary>
        /// <param name="referenceId"></param>
        /// <returns></returns>
        public IEnumerable<TagReference> GetTagReferences(long referenceId, string referenceTenantTypeId)
        {
            // Wraps the single id in an array and reuses the multi-id lookup.
            return GetTagReferences(new[] { referenceId }, referenceTenantTypeId);
        }

        /// <summary>
        /// 获取标签关联
        /// </summary>
        /// <param name="referenceIds"></param>
        /// <returns></returns>
        public IEnumerable<TagReference> GetTagReferences(IEnumerable<long> referenceIds, string referenceTenantTypeId)
        {
            return tagReferenceRepository.GetTagReferences(referenceIds, referenceTenantTypeId);
        }

        /// <summary>
        /// 获取指定标签关联的所有被关联对象，并按关联的个数倒序
        /// </summary>
        /// <param name="tagIds">标签ID，可以为null，表达该条件为空</param>
        /// <param name="topNumber"></param>
        /// <returns></returns>
        public IEnumerable<KeyValuePair<long, long>> GetTopReferenceIds(int topNumber, string referenceTenantTypeId, params long[] tagIds)
        {
            return tagReferenceRepository.GetTopReferenceIds(topNumber, referenceTenantTypeId, tagIds);
        }

        /// <summary>
        /// 获取指定对象关联的所有的标签，并按标签关联的个数倒序
        /// </summary>
        /// <param name="topNumber"></param>
        /// <param name="referenceId"></param>
        /// <param name="referenceTenantTypeId"></param>
        /// <returns></returns>
        public IEnumerable<KeyValuePair<long, long>> GetTopTags(int topNumber, long? referenceId, string referenceTenantTypeId)
        {
            return tagReferenceRepository.GetTopTags(topNumber, referenceId, referenceTenantTypeId);
        }

        /// <summary>
        /// 根据指定的对象类型获取关联的标签（不排重）
        /// 可用于获取，指定对象的平台中，使用量最大标签
        /// </summary>
        /// <param name="referenceTenantTypeId"></param>
        /// <returns></returns>
        public IEnumerable<Tag> GetTagsByReferenceTenantTypeId(int topNumber, string referenceTenantTypeId)
        {
            // The keys of the top-tag pairs are used as tag ids and loaded as full tags.
            var topTags = GetTopTags(topNumber, null, referenceTenantTypeId).Select(n => n.Key);
            return Gets(topTags);
        }

        public PagingDataSet<TagReference> GetReferencesByTagId(long tagId, string referenceTenantTypeId, int pageSize, int pageIndex)
        {
            return this.tagReferenceRepository.GetPagingTagReferences(tagId, referenceTenantTypeId, pageSize, pageIndex);
        }
        #endregion

        #region 操作标签使用记录
        public bool CreateTagReferenceRecord(long tagId, long referenceId, string referenceTenantTypeId, long userId)
        {
            var tagReferenceRecord = new TagReferenceRecord()
            {
                TagId = tagId,
                ReferenceId = referenceId,
                ReferenceTenantTypeId = referenceTenantTypeId,
                UserId = userId
            };
            // Success is judged only by Insert returning a non-null value.
            return tagReferenceRecordRepository.Insert(tagReferenceRecord) != null;
        }

        /// <summary>
        /// 获取标签关联
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="referenceId"></param>
        /// <param name="referenceTenantTypeId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public IEnumerable<TagReferenceRecord> GetTagReferenceRecords(long? tagId, long? referenceId, string referenceTenantTypeId, long? userId)
        {
            return tagReferenceRecordRepository.GetTagReferenceRecords(tagId, referenceId, referenceTenantTypeId, userId);
        }
        #endregion

        #region 操作话题
        /// <summary>
        /// 获取话题
        /// </summary>
        /// <param name="ownerId"></param>
        /// <param name="tenantTypeId"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public PagingDataSet<Tag> GetTopics(long ownerId, string tenantTypeId, int pageSize, int pageIndex)
        {
            return tagRepository.GetTopics(ownerId, tenantTypeId, pageSize, pageIndex);
        }

        /// <summary>
        /// 获取指定标签的参与用户
        /// 参与用户=创建标签记录中标签的创建者+标签说明的回复创建者
        /// 由于标签的创建者和标签说明的回复创建者，所以这里会有用户ID的重复情况，因为要统计参与的次数，所以不用去重
        /// </summary>
        /// <param name="tagId"></param>
        /// <returns></returns>
        public IEnumerable<User> GetTopParticipateUsers(int topNumber, long tagId)
        {
            var userIds = tagReferenceRecordRepository.GetTopParticipateUserIds(topNumber, tagId);
            return userService.GetUsers(userIds);
        }

        /// <summary>
        /// 获取话题及其参与度
        /// </summary>
        /// <param name="topNumber"></param>
        /// <returns></returns>
        public IEnumerable<KeyValuePair<Tag, int>> GetTopicNameCountPair(int topNumber, long ownerId, string tenantTypeId)
        {
            return tagReferenceRepository.GetTopicNameCountPair(topNumber, ownerId, tenantTypeId);
        }
        #endregion
        public void DeleteUselessData()
        {
            // The same cleanup is applied to both tables; each call names the table, its target id
            // column and its target type column.
            tenantTypeService.DeleteUselessData("TagReference", "ReferenceId", "ReferenceTenantTypeId");
            tenantTypeService.DeleteUselessData("TagReferenceRecord", "ReferenceId", "ReferenceTenantTypeId");
        }
        public void DeleteUserData(long userId)
        {
            // Removes the user's usage records first, then the user's references.
            tagReferenceRecordRepository.DeleteUserData(userId);
            tagReferenceRepository.DeleteUserData(userId);
        }
        public void TakeoverUserData(long fromUserId, long toUserId)
        {
            // Only usage records move to the new user; references stay as they are.
            tagReferenceRecordRepository.TakeoverUserData(fromUserId, toUserId);
        }
    }
}
