/*
 * Stores and reads microblog entries through IMicroblogRepository and keeps related data in step.
 * Creating an entry records its @-mentions as JSON, raises the forwarded entry's count and links
 * #topic# tags; deleting one lowers the count and drops the tag links. Each successful write
 * raises an EventBus<MicroblogEntity> after-event. Tag-based listings page over tag references
 * first and then load the matching entries, and GetAttachments unpacks the JSON attachment field
 * into id lists by media type. Collaborators are public settable properties that must be assigned
 * before any method using them runs.
 */
using Brivivel.Core.Components.Attitudes;
using Brivivel.Core.Components.Comments;
using Brivivel.Core.Components.Favorites;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Tags;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Data;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.Paging;
using Brivivel.Events;
using Brivivel.Microblog.Extensions;
using Brivivel.Microblog.Models;
using Brivivel.Microblog.Repositories;
using Brivivel.Search;
using Brivivel.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Helpers;

namespace Brivivel.Microblog.Services
{
    public class MicroblogService : IDeleteDataService
    {
        public TagService tagService { get; set; }
        public IMicroblogRepository microblogRepository { get; set; }
        public CommentService commentService { get; set; }
        public UserService userService { get; set; }
        public OrganizationService organizationService { get; set; }
        public AtUserBodyProcessor bodyProcessor { get; set; }
        public FavoriteService favoriteService { get; set; }
        public TenantTypeService tenantTypeService { get; set; }

        /// <summary>
        /// Stamps DateCreated in UTC and inserts the entry. Only on success does it update the
        /// forwarded entry and tags and raise Create. Returns whether a positive id came back.
        /// </summary>
        public bool Create(MicroblogEntity microblog, IEnumerable<long> attachmentIds = null)
        {
            List<long> userIds = new List<long>();
            List<long> groupIds = new List<long>();
            List<long> projectIds = new List<long>();
            List<long> organizationIds = new List<long>();
            Dictionary<string, List<long>> atObj = new Dictionary<string, List<long>>();
            // Only the user and organization lists are filled from the body. Each list is written
            // to atObj under its key only when it has entries.
            bodyProcessor.GetAtIds(microblog.Body, out userIds, out organizationIds);
            if (userIds.Count > 0)
            {
                atObj["user"] = userIds;
            }
            if (groupIds.Count > 0)
            {
                atObj["group"] = groupIds;
            }
            if (projectIds.Count > 0)
            {
                atObj["project"] = projectIds;
            }
            if (organizationIds.Count > 0)
            {
                atObj["organization"] = organizationIds;
            }
            // AtUser is set only when at least one mention was found, e.g. {"user":[5,9]} for a
            // body mentioning users 5 and 9. Otherwise it keeps whatever value the caller gave it.
            if (atObj.Count > 0)
            {
                microblog.AtUser = Json.Encode(atObj);
            }
            microblog.DateCreated = DateTime.UtcNow;
            long microblogId = 0;
            // The insert result is read through ToString and TryParse. Anything that does not
            // parse as a positive long counts as failure, so false is returned with no follow-up
            // work.
            long.TryParse(microblogRepository.Insert(microblog).ToString(), out microblogId);
            if (microblogId > 0)
            {
                // Get returns null when ForwardedId matches no entry, and then the count update is
                // skipped. Otherwise the forwarded entry's count goes up by one and is saved, and
                // its Update event fires before this entry's Create event.
                MicroblogEntity forwardedMicroblog = this.Get(microblog.ForwardedId);
                if (forwardedMicroblog != null)
                {
                    forwardedMicroblog.ForwardedCount += 1;
                    microblogRepository.Update(forwardedMicroblog);

                    EventBus<MicroblogEntity>.Instance().OnAfter(forwardedMicroblog, new CommonEventArgs(EventOperationType.Instance().Update()));

                }
                // Topic tags are linked using the id returned by the insert, before the Create
                // event is raised.
                ResolveTopicForEdit(microblog.Body, microblog.TenantTypeId, microblog.UserId, microblog.OwnerId, microblogId);
                EventBus<MicroblogEntity>.Instance().OnAfter(microblog, new CommonEventArgs(EventOperationType.Instance().Create()));
            }
            return microblogId > 0;
        }

        /// <summary>
        /// Creates the forwarding entry first and returns false without writing comments if that
        /// fails. Each flag then adds a comment with the forward's body. isComment comments on the
        /// entry directly forwarded (ForwardedId, owner toUserId), and isCommentOriginal on the
        /// original (OriginalId, owner toOriginalUserId). Both can be set, giving two comments.
        /// </summary>
        public bool Forward(MicroblogEntity microblog, bool isComment, bool isCommentOriginal, long toUserId, long toOriginalUserId)
        {
            if (!this.Create(microblog))
            {
                return false;
            }
            if (isComment)
            {
                Comment comment = new Comment();
                comment.UserId = microblog.UserId;
                comment.ReferenceTenantTypeId = TenantTypeIds.Instance().Microblog();
                comment.Author = microblog.Author;
                comment.Body = microblog.Body;
                comment.ReferenceId = microblog.ForwardedId;
                comment.ReferenceOwnerId = toUserId;
                commentService.Create(comment);
            }
            if (isCommentOriginal)
            {
                Comment comment = new Comment();
                comment.UserId = microblog.UserId;
                comment.ReferenceTenantTypeId = TenantTypeIds.Instance().Microblog();
                comment.Author = microblog.Author;
                comment.Body = microblog.Body;
                comment.ReferenceId = microblog.OriginalId;
                comment.ReferenceOwnerId = toOriginalUserId;
                commentService.Create(comment);
            }
            return true;
        }

        /// <summary>
        /// Does nothing for an unknown id. Follow-up work runs only when the repository reports
        /// affected rows: tag links are dropped, and the forwarded entry's count is lowered by one
        /// but never below zero. The forwarded entry's Update event fires first and this entry's
        /// Delete event fires last.
        /// </summary>
        public void Delete(long microblogId)
        {
            MicroblogEntity microblog = this.Get(microblogId);
            if (microblog == null)
            {
                return;
            }
            int rowAffect = microblogRepository.Delete(microblog);
            if (rowAffect > 0)
            {
                tagService.DeleteTagReference(microblogId, TenantTypeIds.Instance().Microblog());
                MicroblogEntity forwardedMicroblog = this.Get(microblog.ForwardedId);
                if (forwardedMicroblog != null && forwardedMicroblog.ForwardedCount > 0)
                {
                    forwardedMicroblog.ForwardedCount -= 1;
                    microblogRepository.Update(forwardedMicroblog);

                    EventBus<MicroblogEntity>.Instance().OnAfter(forwardedMicroblog, new CommonEventArgs(EventOperationType.Instance().Update()));

                }

                EventBus<MicroblogEntity>.Instance().OnAfter(microblog, new CommonEventArgs(EventOperationType.Instance().Delete()));
            }
        }

        /// <summary>
        /// Returns null when no entry has that id. Create and Delete rely on that null to skip a
        /// missing forwarded entry.
        /// </summary>
        public MicroblogEntity Get(long microblogId)
        {
            MicroblogEntity microblog = microblogRepository.Get(microblogId);
            if (microblog == null)
            {
                return null;
            }
            return microblog;
        }

        /// <summary>
        /// Batch-loads entries by id. The tag listings feed it one page of reference ids.
        /// </summary>
        public IEnumerable<MicroblogEntity> GetMicroblogs(IEnumerable<long> microblogIds)
        {
            return microblogRepository.PopulateEntitiesByEntityIds<long>(microblogIds);
        }

        /// <summary>
        /// 获取微博（分页逻辑,仅用于后台管理）
        /// </summary>
        /// <param name="query">查询实体</param>
        /// <param name="pageSize">每页记录记录数</param>
        /// <param name="pageIndex">页索引，第一页为零</param>
        /// <returns></returns>
        public PagingDataSet<MicroblogEntity> GetMicroblogsForAdmin(MicroblogQuery query, int pageSize, int pageIndex)
        {
            return microblogRepository.GetMicroblogsForAdmin(query, pageSize, pageIndex);
        }


        public PagingDataSet<MicroblogEntity> GetMicroblogsByOwnerId(long ownerId, string tenantTypeId, int pageSize, int pageIndex, OrderBy orderBy = OrderBy.Recent)
        {
            return microblogRepository.GetMicroblogsByOwnerId(ownerId, tenantTypeId, pageSize, pageIndex, orderBy);
        }

        /// <summary>
        /// Pages over the tag's references rather than over entries. TotalRecords is therefore the
        /// reference count, and each page holds the entries loaded for that page's reference ids.
        /// An unknown tag yields an empty page with TotalRecords 0 and the requested paging values.
        /// </summary>
        public PagingDataSet<MicroblogEntity> GetMicroblogsByTagName(string tagName, long? ownerId, string tenantTypeId, int pageSize, int pageIndex)
        {
            Tag tag = tagService.Get(tagName, ownerId, tenantTypeId);
            if (tag == null)
            {
                return new PagingDataSet<MicroblogEntity>(new List<MicroblogEntity>()) { TotalRecords = 0, PageSize = pageSize, PageIndex = pageIndex };
            }
            PagingDataSet<TagReference> tagReferences = tagService.GetReferencesByTagId(tag.Id, TenantTypeIds.Instance().Microblog(), pageSize, pageIndex);
            IEnumerable<MicroblogEntity> microblogs = this.GetMicroblogs(tagReferences.Select(n => n.ReferenceId));

            PagingDataSet<MicroblogEntity> result = new PagingDataSet<MicroblogEntity>(microblogs) { TotalRecords = tagReferences.TotalRecords, PageSize = pageSize, PageIndex = pageIndex };

            return result;
        }

        /// <summary>
        /// Same paging as GetMicroblogsByTagName, but the tag is looked up by id.
        /// </summary>
        public PagingDataSet<MicroblogEntity> GetMicroblogsByTagId(long tagId, int pageSize, int pageIndex)
        {
            Tag tag = tagService.Get(tagId);
            if (tag == null)
            {
                return new PagingDataSet<MicroblogEntity>(new List<MicroblogEntity>()) { TotalRecords = 0, PageSize = pageSize, PageIndex = pageIndex };
            }
            PagingDataSet<TagReference> tagReferences = tagService.GetReferencesByTagId(tag.Id, TenantTypeIds.Instance().Microblog(), pageSize, pageIndex);
            IEnumerable<MicroblogEntity> microblogs = this.GetMicroblogs(tagReferences.Select(n => n.ReferenceId));
            PagingDataSet<MicroblogEntity> result = new PagingDataSet<MicroblogEntity>(microblogs) { TotalRecords = tagReferences.TotalRecords, PageSize = pageSize, PageIndex = pageIndex };

            return result;
        }

        /// <summary>
        /// Attachment holds JSON that maps media keys to id arrays. Each output stays null when the
        /// entry is null, the field is empty, or its key is absent.
        /// </summary>
        public void GetAttachments(MicroblogEntity microblog, out IEnumerable<long> imageIds, out IEnumerable<long> videoIds, out IEnumerable<long> audioIds, out IEnumerable<long> fileIds)
        {
            imageIds = null; videoIds = null; fileIds = null; audioIds = null;
            if (microblog == null || string.IsNullOrEmpty(microblog.Attachment))
            {
                return;
            }
            Dictionary<string, IEnumerable<long>> attachment = Json.Decode<Dictionary<string, IEnumerable<long>>>(microblog.Attachment);
            if (attachment.ContainsKey("image"))
            {
                imageIds = attachment["image"];
            }
            if (attachment.ContainsKey("video"))
            {
                videoIds = attachment["video"];
            }
            if (attachment.ContainsKey("audio"))
            {
                audioIds = attachment["audio"];
            }
            // Ids under "music" are merged into audioIds, and duplicates are removed when both
            // keys exist. With audio [1,2] and music [2,3], the result holds 1, 2 and 3 once each.
            if (attachment.ContainsKey("music"))
            {
                if (audioIds == null)
                {
                    audioIds = attachment["music"];
                }
                else
                {
                    audioIds = audioIds.Concat(attachment["music"]).Distinct();
                }
            }
            if (attachment.ContainsKey("file"))
            {
                fileIds = attachment["file"];
            }
        }

        /// <summary>
        /// 返回被@元素换成链接的正文
        /// </summary>
        /// <param name="microblogId">微博ID</param>
        /// <returns></returns>
        public string GetResolvedBody(long microblogId)
        {
            return microblogRepository.GetResolvedBody(microblogId);
        }

        /// <summary>
        /// Collects tag names written as #name# in the body and links each distinct one to the
        /// entry through tagService. Returns early when the body has no '#'.
        /// </summary>
        public void ResolveTopicForEdit(string body, string tenantTypeId, long userId, long ownerId, long referenceId)
        {
            if (string.IsNullOrEmpty(body) || !body.Contains("#"))
            {
                return;
            }
            // Matches text containing no '#' or '@' that sits between two '#' signs, skipping any
            // '#' preceded by '&' and followed by digits and ';' (an entity such as &#…;). Because
            // the closing '#' is not consumed, the text between two topics also matches. For "#a#
            // and #b#" the matches are "a", " and ", "b".
            Regex r = new Regex("(?<=(?<!\\&)(\\#)(?!\\d\\;))[^\\#@]*(?=(?<!\\&)(\\#)(?![0-9]+\\;))", RegexOptions.Multiline | RegexOptions.Singleline);
            Match m = r.Match(body);
            List<string> ret = new List<string>();
            if (!m.Success)
            {
                return;
            }

            // index counts matches so that odd-numbered ones, the text between topics, are
            // skipped; oldIndex remembers the start of the last even-numbered match. Once matches
            // run out, NextMatch yields a failed match with Index 0 rather than null. The loop
            // therefore ends when two even-numbered steps see the same Index.
            int index = 0, oldIndex = -1;
            while (m != null)
            {
                if (index % 2 == 1)//奇数匹配
                {
                    m = m.NextMatch();
                    index++;
                    continue;
                }
                if (oldIndex == m.Index)//防止@end;@#等结束符
                {
                    break;
                }
                oldIndex = m.Index;
                if (!string.IsNullOrEmpty(m.Value) && !ret.Contains(m.Value))
                {
                    ret.Add(m.Value);
                }
                m = m.NextMatch();
                index++;
            }

            ret = ret.Distinct().ToList();
            // Posts with no tenant type, or with the user tenant type, file their tags under the
            // company id from organizationService instead of the caller's ownerId.
            if (string.IsNullOrEmpty(tenantTypeId) || tenantTypeId == TenantTypeIds.Instance().User())
            {
                ownerId = organizationService.GetCompany().Id;
            }
            foreach (string tagName in ret)
            {
                // Each name goes through StringUtility.Trim with 64 before it is stored as a
                // Microblog-type reference. The post's own tenant type is passed alongside.
                tagService.AddTagReference(referenceId, TenantTypeIds.Instance().Microblog(), StringUtility.Trim(tagName, 64, ""), userId, ownerId, tenantTypeId);
            }
        }

        public void DeleteUselessData()
        {
            tenantTypeService.DeleteUselessData("Microblog", "OwnerId", "TenantTypeId");
        }

        /// <summary>
        /// DeleteUserData and TakeoverUserData both go through the repository's DeleteUser.
        /// Deletion passes null and false, while takeover passes the loaded target user and true.
        /// </summary>
        public void DeleteUserData(long userId)
        {
            microblogRepository.DeleteUser(userId, null, false);
        }

        public void TakeoverUserData(long fromUserId, long toUserId)
        {
            User toUser = userService.GetUser(toUserId);
            microblogRepository.DeleteUser(fromUserId, toUser, true);
        }

        /// <summary>
        /// 统计一段时间的分享数
        /// </summary>
        /// <param name="dateTimes">时间集</param>
        /// <param name="statisticType">统计类型</param>
        /// <returns></returns>
        public IEnumerable<int> GetMicroblogCount(IEnumerable<DateTime> dateTimes, StatisticType statisticType)
        {
            return microblogRepository.GetMicroblogCount(dateTimes, statisticType);
        }

        /// <summary>
        /// 获取某日之前的微博总数
        /// </summary>
        /// <param name="datetime">指定时间</param>
        /// <returns></returns>
        public int GetTotalMicroblogCount(DateTime datetime)
        {
            return this.microblogRepository.GetTotalMicroblogCount(datetime);
        }
    }
}
