/*
 * Runs the wiki lifecycle on top of IWikiRepository: publishing, editing with version snapshots,
 * drafts, edit locks, rollback and deletion. Each body change on Update or Rollback inserts a copy
 * of the previous state whose ReferenceId points back at the published wiki, which keeps
 * ReferenceId 0. Create, Update and Rollback recompute Logo and the Attachment JSON from the body
 * and publish a Wiki event after saving. Deleting a published wiki also clears its snapshots,
 * drafts, knowledge-base link and tag references, so the injected services must be set before
 * those methods run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Helpers;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Comments;
using Brivivel.Core.Components.Counting;
using Brivivel.Core.Components.Counting.Repositories;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.KnowledgeManagement.Repositories;
using Brivivel.Core.Components.KnowledgeManagement.Search;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Permissions.Repositories;
using Brivivel.Core.Components.Tags;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Users.Repositories;
using Brivivel.Core.Components.Wikies.Repositories;
using Brivivel.Core.Data;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.Paging;
using Brivivel.Environment;
using Brivivel.Events;
using Brivivel.Search;
using Brivivel.Utilities;

namespace Brivivel.Core.Components.Wikies {
    public class WikiService : IDeleteDataService {
        public TagService tagService { get; set; }
        public KnowledgeService knowledgeService { get; set; }
        public IWikiRepository wikiRepository { get; set; }
        public KnowledgeSearcher knowledgeSearcher { get; set; }

        /// <summary>
        /// Starts a new published wiki at Version 1; Summary is the body trimmed by
        /// HtmlUtility.TrimHtml with a limit of 128, and the create event fires only after the
        /// insert.
        /// </summary>
        public void Create(Wiki wiki) {
            wiki.Id = IdGenerator.Next();
            wiki.ReferenceId = 0;
            wiki.IsDraft = false;
            wiki.Version = 1;
            wiki.Summary = HtmlUtility.TrimHtml(wiki.Body, 128);

            ResolveLogo(wiki);

            wiki.Attachment = ResolveAttachmentForEdit(wiki.Body);

            wikiRepository.Insert(wiki);

            EventBus<Wiki>.Instance().OnAfter(wiki, new CommonEventArgs(EventOperationType.Instance().Create()));
        }
        public void Update(Wiki wiki) {
            // The stored state is cloned so that re-keying the snapshot below leaves the instance
            // returned by Get unchanged.
            Wiki prev = Get(wiki.Id).Clone();

            // Only a changed body creates a snapshot and recomputes Summary, Logo and Attachment;
            // other field edits overwrite in place.
            if (!wiki.Body.Equals(prev.Body)) {
                // 当正文被更新的情况下，需要保留历史版本
                prev.Id = IdGenerator.Next();
                prev.ReferenceId = wiki.Id;
                // The new version comes from the incoming object: a wiki at Version 3 leaves a
                // snapshot at 3 and is saved as 4.
                wiki.Version = wiki.Version + 1;
                wiki.Summary = HtmlUtility.TrimHtml(wiki.Body, 128);

                ResolveLogo(wiki);

                wiki.Attachment = ResolveAttachmentForEdit(wiki.Body);

                // The snapshot keeps the stored Version and, through ReferenceId, appears in
                // GetHistories.
                wikiRepository.Insert(prev);
            }
            // Saving clears the edit lock taken by GetLock whether or not the body changed.
            wiki.DateModified = DateTime.UtcNow;
            wiki.UserLocked = 0;
            wiki.DateLocked = null;

            wikiRepository.Update(wiki);

            EventBus<Wiki>.Instance().OnAfter(wiki, new CommonEventArgs(EventOperationType.Instance().Update()));
        }
        public void Delete(long wikiId) {
            Wiki wiki = wikiRepository.Get(wikiId);

            Delete(wiki);
        }
        /// <summary>
        /// Nothing further happens when the repository reports no deleted rows.
        /// </summary>
        public void Delete(Wiki wiki) {
            int resultCode = wikiRepository.Delete(wiki);

            if (resultCode > 0) {
                // Only a published original cascades; its snapshots and drafts are removed by
                // wikiRepository.Delete rather than by this method, so they skip the knowledge,
                // tag and event steps below.
                if (wiki.ReferenceId == 0 && !wiki.IsDraft) {
                    // int.MaxValue as page size with page 1 fetches every snapshot in a single
                    // page.
                    PagingDataSet<Wiki> wikiHistories = wikiRepository.GetHistories(wiki.Id, int.MaxValue, 1);

                    if (wikiHistories != null && wikiHistories.Count() > 0) {
                        foreach (Wiki wikiHistory in wikiHistories) {
                            wikiRepository.Delete(wikiHistory);
                        }
                    }
                    IEnumerable<Wiki> drafts = wikiRepository.GetDrafts(wiki.Id);
                    if (drafts != null && drafts.Count() > 0) {
                        foreach (Wiki draft in drafts) {
                            wikiRepository.Delete(draft);
                        }
                    }
                }
                // The base link is read before DeleteKnowledge removes it so the delete event can
                // carry it.
                KnowledgeInBase knowledgeInBase = knowledgeService.GetKnowledgeInBaseByKnowledgeId(wiki.Id);

                knowledgeService.DeleteKnowledge(wiki.Id);

                // Fire KnowledgeDeleteEvent
                EventBus<KnowledgeInBase, KnowledgeEventArgs>.Instance().OnAfter(knowledgeInBase, new KnowledgeEventArgs(wiki, EventOperationType.Instance().Delete()));
                tagService.DeleteTagReference(wiki.Id, TenantTypeIds.Instance().Wiki());
                // Snapshots and drafts deleted through this method get tag and knowledge cleanup
                // but no Wiki delete event.
                if (wiki.ReferenceId == 0 && !wiki.IsDraft) {
                    // Fire WikiDeleteEvent
                    EventBus<Wiki>.Instance().OnAfter(wiki, new CommonEventArgs(EventOperationType.Instance().Delete()));
                }
            }
        }
        /// <summary>
        /// An Id above zero means the draft was saved before, so it is updated in place under the
        /// same Id.
        /// </summary>
        public Wiki SaveDraft(Wiki draft) {
            draft.IsDraft = true;
            draft.DateModified = DateTime.UtcNow;
            // 草稿ID一旦生成就会保持不变，返回的草稿ID需要在对草稿修改操作的时候原样传入
            if (draft.Id > 0) { // 第二次以后保存草稿操作
                wikiRepository.Update(draft);
            } else { // 新建图文图文说明的第一次保存草稿操作
                draft.Id = IdGenerator.Next();

                // A draft of a published wiki replaces the same user's earlier draft of that wiki,
                // found through GetUserDraft; drafts of new wikis, with ReferenceId 0, never
                // replace anything.
                if (draft.ReferenceId > 0) {
                    // 编辑已发布图文时保存的草稿，发布母本的ReferenceId为0
                    Wiki prevDraft = wikiRepository.GetUserDraft(draft.ReferenceId, draft.UserCreated);

                    if (prevDraft != null) {
                        wikiRepository.Delete(prevDraft);
                    }
                }
                wikiRepository.Insert(draft);
            }
            return draft;
        }

        /// <summary>
        /// Returns null when the user has no personal base. The keyword and tag branches are
        /// paged; the default branch returns the whole list.
        /// </summary>
        public IEnumerable<Knowledge> GetPersonal(long userId, string keyword, string tagName, int pageSize, int pageIndex) {
            KnowledgeBase kb = knowledgeService.GetUserKB(userId);
            if (kb == null) {
                return null;
            }
            IEnumerable<Knowledge> wikis = null;
            // A keyword takes precedence over a tag name when both are given.
            if (!string.IsNullOrEmpty(keyword)) {
                wikis = knowledgeSearcher.Search(kb.Id, false, null, MediaType.Wiki, KnowledgeSearchRange.All, pageSize: pageSize, pageIndex: pageIndex, keywords: keyword);
            } else if (!string.IsNullOrEmpty(tagName)) {
                wikis = knowledgeSearcher.Search(kb.Id, false, null, MediaType.Wiki, KnowledgeSearchRange.Tag, pageSize: pageSize, pageIndex: pageIndex, tagNames: new[] { tagName });
            } else {
                wikis = knowledgeService.GetKnowledgeList(kb.Id, MediaType.Wiki, OrderBy.UserModifiedDesc);
            }
            return wikis;
        }

        public PagingDataSet<Wiki> GetUserEdit(long userId, int pageSize, int pageIndex) {
            return wikiRepository.GetUserEdit(userId, pageSize, pageIndex);
        }

        public Wiki GetUserDraft(long wikiId, long userId) {
            return wikiRepository.GetUserDraft(wikiId, userId);
        }
        public PagingDataSet<Wiki> GetUserDrafts(long userId, int pageSize, int pageIndex) {
            return wikiRepository.GetUserDrafts(userId, pageSize, pageIndex);
        }
        public Wiki Get(long wikiId) {
            return wikiRepository.Get(wikiId);
        }
        public IEnumerable<Wiki> Gets(IEnumerable<long> attachmentIds) {
            return wikiRepository.PopulateEntitiesByEntityIds(attachmentIds);
        }

        /// <summary>
        /// Returns null for an unknown id; otherwise returns the wiki, and the caller learns
        /// whether it holds the lock by comparing UserLocked with its own id.
        /// </summary>
        public Wiki GetLock(long wikiId, long userId) {
            Wiki wiki = wikiRepository.Get(wikiId);
            if (wiki == null) {
                return null;
            }
            // A lock held by another user moves only once it is older than
            // WikiSetting.Interval_ReleaseLock seconds: locked 90 seconds ago gives 90 > 60 and
            // the lock moves, 30 seconds ago leaves it untouched. DateLocked must be set whenever
            // UserLocked is, as the writes here keep it.
            if (wiki.UserLocked > 0 && wiki.UserLocked != userId) {
                TimeSpan span = DateTime.UtcNow - wiki.DateLocked.Value;
                if (span.TotalSeconds > WikiSetting.Interval_ReleaseLock) {
                    wiki.UserLocked = userId;
                    wiki.DateLocked = DateTime.UtcNow;
                    wikiRepository.Update(wiki);
                }
            } else {
                // An unlocked wiki, or one the same user already holds, gets a fresh lock time, so
                // repeated calls keep the lock alive.
                wiki.UserLocked = userId;
                wiki.DateLocked = DateTime.UtcNow;
                wikiRepository.Update(wiki);
            }
            return wiki;
        }

        public PagingDataSet<Wiki> GetHistories(long wikiId, int pageSize, int pageIndex) {
            return wikiRepository.GetHistories(wikiId, pageSize, pageIndex);
        }

        /// <summary>
        /// toId names a snapshot whose ReferenceId gives the published wiki to restore; nothing
        /// happens unless the snapshot's version is lower than the current one.
        /// </summary>
        public void Rollback(long toId) {
            Wiki to = wikiRepository.Get(toId);
            Wiki from = wikiRepository.Get(to.ReferenceId);

            if (to.Version >= from.Version) {
                return;
            }
            // The current state is stored as a new snapshot first, so restoring version 2 onto
            // version 5 keeps 5 as history and saves the wiki as 6.
            Wiki prevWiki = from.Clone();
            prevWiki.Id = IdGenerator.Next();
            prevWiki.ReferenceId = from.Id;

            wikiRepository.Insert(prevWiki);

            from.Name = to.Name;
            // Summary is copied from the snapshot, while Logo and Attachment are recomputed from
            // the restored body.
            from.Summary = to.Summary;
            from.Body = to.Body;
            ResolveLogo(from);
            from.Attachment = ResolveAttachmentForEdit(from.Body);
            from.UserCreated = to.UserCreated;
            from.UserModified = to.UserModified;
            from.DateCreated = to.DateCreated;
            from.DateModified = DateTime.UtcNow;
            from.Version = from.Version + 1;

            wikiRepository.Update(from);

            EventBus<Wiki>.Instance().OnAfter(from, new CommonEventArgs(EventOperationType.Instance().Update()));
        }
        /// <summary>
        /// Sets Logo from the first img tag carrying data-attachment-id in single or double quotes
        /// and clears it when none exists; long.Parse expects the captured value to be numeric.
        /// </summary>
        private static void ResolveLogo(Wiki wiki) {
            Regex regex = new Regex("<img[^>]+data-attachment-id\\s*=\\s*['\"](?<attachmentId>[^'\"]+)['\"][^>]*>");
            Match match = regex.Match(wiki.Body);
            if (match.Success) {
                wiki.Logo = long.Parse(match.Groups["attachmentId"].Value);
            } else {
                wiki.Logo = null;
            }
        }
        public PagingDataSet<Wiki> GetsInKB(long kbId, OrderBy orderBy, int pageSize, int pageIndex) {
            return wikiRepository.GetsInKB(kbId, orderBy, pageSize, pageIndex);
        }
        public PagingDataSet<Wiki> GetsInKB(IEnumerable<long> kbId, OrderBy orderBy, int pageSize, int pageIndex) {
            return wikiRepository.GetsInKB(kbId, orderBy, pageSize, pageIndex);
        }
        /// <summary>
        /// 获取编辑内容中的附件集合
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        private string ResolveAttachmentForEdit(string body) {
            // Collects numeric ids from double-quoted data-attachment-id on img tags first, then
            // on a tags, skipping zero and unparsable values and keeping duplicates, and encodes
            // them as a JSON array such as [12,7].
            List<long> result = new List<long>();
            // A null or empty body is returned unchanged rather than as JSON, which GetAttachments
            // treats as having no attachments.
            if (string.IsNullOrEmpty(body)) {
                return body;
            }
            Regex regex = new Regex("<img[^>]+data-attachment-id=\"(?<attachment>\\d+)\"", RegexOptions.Multiline | RegexOptions.Singleline);
            Regex regexA = new Regex("<a[^>]+data-attachment-id=\"(?<attachment>\\d+)\"", RegexOptions.Multiline | RegexOptions.Singleline);
            MatchCollection matchCollection = regex.Matches(body);
            MatchCollection matchACollection = regexA.Matches(body);
            long attachmentId;
            foreach (Match match in matchCollection) {
                attachmentId = 0;
                long.TryParse(match.Groups["attachment"].ToString(), out attachmentId);
                if (attachmentId > 0) {
                    result.Add(attachmentId);
                }
            }
            long linkedAttachmentId;
            foreach (Match match in matchACollection) {
                linkedAttachmentId = 0;
                long.TryParse(match.Groups["attachment"].ToString(), out linkedAttachmentId);
                if (linkedAttachmentId > 0) {
                    result.Add(linkedAttachmentId);
                }
            }
            return Json.Encode(result);
        }

        /// <summary>
        /// 获取一个附件集合(类型：IEnumerable(Attachment))
        /// </summary>
        /// <param name="attachment">保存附件ID的Json格式字符串</param>
        /// <returns></returns>
        public IEnumerable<Attachment> GetAttachments(string attachment) {
            // Null, empty or an empty JSON array all give an empty list; otherwise
            // AttachmentService is resolved from the container on each call to fetch the ids.
            if (!string.IsNullOrEmpty(attachment)) {
                var attachmentIds = Json.Decode<List<long>>(attachment);
                if (attachmentIds != null && attachmentIds.Count() > 0) {
                    var attachmentService = DIContainer.Resolve<AttachmentService>();
                    return attachmentService.Gets(attachmentIds);
                }
                return new List<Attachment>();
            }
            return new List<Attachment>();
        }

        #region IDeleteDataService 成员
        /// <summary>
        /// 删除无效数据
        /// </summary>
        public void DeleteUselessData() {
        }
        /// <summary>
        /// 删除用户信息
        /// </summary>
        public void DeleteUserData(long userId) {
            // With no keyword or tag, GetPersonal takes its unpaged default branch, so the page
            // size has no effect; null means the user has no personal base.
            IEnumerable<Knowledge> knowledges = GetPersonal(userId, null, null, 1000000, 1);
            if (knowledges == null) {
                return;
            }

            foreach (Knowledge knowledge in knowledges) {
                // Entries that are not Wiki instances are skipped; each wiki goes through Delete
                // so its snapshots, drafts, tags and events are handled.
                Wiki wiki = knowledge as Wiki;
                if (wiki == null) {
                    continue;
                }

                Delete(wiki);
            }
        }

        public void TakeoverUserData(long fromUserId, long toUserId) {
            wikiRepository.TakeoverUserData(fromUserId, toUserId);
        }


        public IEnumerable<int> GetWikiCount(IEnumerable<DateTime> dateTimes, StatisticType statisticType) {
            return wikiRepository.GetWikiCount(dateTimes, statisticType);
        }

        #endregion
    }
}
