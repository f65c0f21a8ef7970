/*
 * Turns wiki lifecycle events into activity entries and new-activity notices. When a wiki is first
 * linked into a knowledge base, or later updated, a chain of recipient paths runs. Which paths run
 * depends on the owning base: the company's organization base, a user base, or any other type. The
 * paths share one receivedUserIds list, so a user reached by an earlier path is left out of later
 * ones. Each path keeps only users who pass Wiki_View. Wiki and tag-reference deletions remove
 * activities by the same source id and type the generators stored.
 */
using System.Collections.Generic;
using System.Linq;

using Brivivel.Core;
using Brivivel.Core.Components;
using Brivivel.Core.Components.Activities;
using Brivivel.Core.Components.Favorites;
using Brivivel.Core.Components.Following;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Tags;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Wikies;
using Brivivel.Core.Hubs;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.TenantTypes;
using Brivivel.Events;
using Brivivel.KB.Extensions;
using Brivivel.Logging;

namespace Brivivel.KB.EventModules
{
    /// <summary>
    /// 维基活动事件处理类
    /// </summary>
    public class WikiActivityEventModule : IEventModule
    {
        /// <summary>
        /// 活动服务
        /// </summary>
        public ActivityService activityService { get; set; }

        /// <summary>
        /// 维基服务
        /// </summary>
        public WikiService wikiService { get; set; }

        /// <summary>
        /// 知识服务
        /// </summary>
        public KnowledgeService knowledgeService { get; set; }

        /// <summary>
        /// 收藏服务
        /// </summary>
        public FavoriteService favoriteService { get; set; }

        /// <summary>
        /// 标签服务
        /// </summary>
        public TagService tagService { get; set; }

        /// <summary>
        /// 关注服务
        /// </summary>
        public FollowService followService { get; set; }

        /// <summary>
        /// 组织服务
        /// </summary>
        public OrganizationService orgService { get; set; }

        /// <summary>
        /// 用户服务
        /// </summary>
        public UserService userService { get; set; }

        /// <summary>
        /// 注册监听事件
        /// </summary>
        public void RegisterEventHandler()
        {
            // Without this call none of the handlers below run, so no activity or notice is
            // produced for wiki creation, edits or deletions.
            EventBus<KnowledgeInBase>.Instance().After += KnowledgeInBase_Created;
            // Wiki_Updated and Wiki_Deleted listen on the same Wiki bus, so each receives every
            // Wiki event and checks EventOperationType itself to ignore the rest.
            EventBus<Wiki>.Instance().After += Wiki_Updated;
            EventBus<Wiki>.Instance().After += Wiki_Deleted;
            EventBus<TagReference>.Instance().After += TagReference_Deleted;
        }

        /// <summary>
        /// 当创建进数据库后
        /// </summary>
        /// <param name="kib"></param>
        /// <param name="eventArgs"></param>
        void KnowledgeInBase_Created(KnowledgeInBase kib, CommonEventArgs eventArgs)
        {
            // KnowledgeInBase links any knowledge type to a base; only wiki links continue.
            if (kib.TenantTypeId != TenantTypeIds.Instance().Wiki())
            {
                return;
            }

            // Only creation of the link counts here; edits of the wiki itself are handled by
            // Wiki_Updated.
            if (eventArgs.EventOperationType != EventOperationType.Instance().Create())
            {
                return;
            }

            //草稿,引用的,非公开的维基目录,都不产生活动
            var wiki = wikiService.Get(kib.KnowledgeId);
            if (wiki.IsDraft || wiki.ReferenceId > 0 || !wiki.IsShared)
            {
                return;
            }

            //创建维基，是采用目录id创建（非租户id），所以查询所属目录是否为团队或者企业
            var kb = knowledgeService.GetKB(kib.KBId);
            // Shared by every path below. Each path drops ids already in it and most append the
            // ids they reached, so call order sets priority: a user reached by the company path
            // gets no tag activity for the same wiki.
            var receivedUserIds = new List<long>();
            //目录创建的,在企业图文库下创建
            var isCompany = kb.TenantTypeId == TenantTypeIds.Instance().Organization() && kb.OwnerId == orgService.GetCompanyId();
            LoggerFactory.GetLogger().DebugFormat("isCompany:{0}", isCompany);
            if (isCompany)
            {
                wikiCreatedInCompanyKB(wiki, ref receivedUserIds);
            }

            //标签下产生的动态，不管在哪里创建的。
            wikiCreatedInTag(wiki, ref receivedUserIds);

            //专题和用户库 下的收藏者不会接收到活动
            if (kb.TenantTypeId != TenantTypeIds.Instance().User())
            {
                // Runs for every non-user base, including the company base, so a company base
                // yields both the favoriter activity and the team-owned activity.
                wikiCreatedOrUpdatedInTeamKB(wiki, eventArgs.EventOperationType, ref receivedUserIds);
            }

            // Exactly one of the team and user paths runs: user bases come here, and every other
            // type went to the team path above.
            if (!isCompany && kb.TenantTypeId == TenantTypeIds.Instance().User())
            {
                wikiCreatedOrUpdatedInUserKB(wiki, eventArgs.EventOperationType, ref receivedUserIds);
            }
        }

        /// <summary>
        /// 当维基更新之后
        /// </summary>
        /// <param name="wiki"></param>
        /// <param name="eventArgs"></param>
        private void Wiki_Updated(Wiki wiki, CommonEventArgs eventArgs)
        {
            //新建维基时产生的修改事件，不会产生活动
            if (eventArgs.EventOperationType != EventOperationType.Instance().Update())
            {
                return;
            }

            //引用知识被修改 不会产生活动
            if (wiki.IsDraft || wiki.ReferenceId > 0 || !wiki.IsShared)
            {
                return;
            }

            var receivedUserIds = new List<long>();

            // Each helper below repeats this link and base lookup for the same wiki id.
            var kib = knowledgeService.GetKnowledgeInBaseByKnowledgeId(wiki.Id);
            //更新wiki的目录
            var kb = knowledgeService.GetKB(kib.KBId);
            var isCompany = kb.TenantTypeId == TenantTypeIds.Instance().Organization() && kb.OwnerId == orgService.GetCompanyId();
            if (isCompany)
            {
                // On update, company recipients are past and current editors rather than base
                // favoriters.
                wikiUpdatedInCompanyKB(wiki, ref receivedUserIds);
            }

            // Runs for every base type, after the company path, so wiki favoriters who already got
            // the company update are skipped.
            wikiUpdatedActivityForFavoritedUser(wiki, ref receivedUserIds);

            //专题和用户库 下的收藏者不会接收到活动
            if (kb.TenantTypeId != TenantTypeIds.Instance().User())
            {
                // The operation type is always Update at this point, so the team and user paths
                // pick the UpdateWikiInKB key.
                wikiCreatedOrUpdatedInTeamKB(wiki, eventArgs.EventOperationType, ref receivedUserIds);
            }

            //用户库是公开的，则创建用户 在用户库下创建的活动，关注创建者的用户接收该活动
            if (!isCompany && kb.TenantTypeId == TenantTypeIds.Instance().User())
            {
                wikiCreatedOrUpdatedInUserKB(wiki, eventArgs.EventOperationType, ref receivedUserIds);
            }
        }

        /// <summary>
        /// 维基创建进 标签后，产生的事件
        /// </summary>
        /// <param name="wiki"></param>
        private void wikiCreatedInTag(Wiki wiki, ref List<long> receivedUserIds)
        {
            //查询具有 该维基的标签
            var tagReferences = this.tagService.GetTagReferences(wiki.Id, TenantTypeIds.Instance().Wiki());
            // Collected across all tag references and merged only after the loop, so
            // receivedUserIds stays fixed during it: a user who favorites two of the wiki's tags
            // gets one activity per tag reference.
            var sentUserIds = new List<long>();
            // Each tag reference gets its own activity whose SourceId is the reference id with the
            // TagReference type; TagReference_Deleted deletes by that same pair when the tag is
            // removed.
            foreach (var item in tagReferences)
            {
                //构造活动
                var activity = new Activity
                {
                    UserId = wiki.UserCreated,
                    SourceId = item.Id,
                    SourceTenantTypeId = TenantTypeIds.Instance().TagReference(),
                    OwnerId = wiki.UserCreated,
                    OwnerType = TenantTypeIds.Instance().User(),
                    ActivityItemKey = ActivityItemKeys.Instance().CreateWikiInTag()
                };

                //找到收藏该标签的用户
                var tag = this.tagService.Get(item.TagId);
                // Favoriters of the tag, deduplicated, minus anyone already reached, then kept
                // only if Wiki_View lets them see this wiki.
                var followerIds = this.favoriteService.GetFavoritedUserIds(tag.Id, TenantTypeIds.Instance().Tag()).Distinct().Except(receivedUserIds).Where(n => Authorizer.Instance().Wiki_View(wiki, n)).ToList();
                // Tags with no remaining recipients produce no activity and no notice.
                if (followerIds.Any())
                {
                    this.activityService.Generate(activity, followerIds);
                    sentUserIds.AddRange(followerIds);
                    //激活界面显示
                    ActivityMessenger.SendNewActivitiesNoticeToUser(followerIds, activity.OwnerType, activity.SourceTenantTypeId, activity.ActivityItemKey, 0, wiki.UserCreated);
                }
            }

            // Distinct collapses users counted under several tags before they join the shared
            // list.
            receivedUserIds.AddRange(sentUserIds.Distinct());
        }

        /// <summary>
        /// 维基创建进 企业图文库下，产生的事件
        /// </summary>
        /// <param name="wiki"></param>
        private void wikiCreatedInCompanyKB(Wiki wiki, ref List<long> receivedUserIds)
        {
            var kib = this.knowledgeService.GetKnowledgeInBaseByKnowledgeId(wiki.Id);
            //获取该活动的 复制收藏的用户
            var receiverIds = new List<long>(this.favoriteService.GetFavoritedUserIds(kib.KBId, TenantTypeIds.Instance().KnowledgeBase()));
            var ancestorKBs = this.knowledgeService.GetAncestorKBs(kib.KBId);
            foreach (var item in ancestorKBs)
            {
                receiverIds.AddRange(this.favoriteService.GetFavoritedUserIds(item.Id, TenantTypeIds.Instance().KnowledgeBase()));
            }
            // Distinct is needed because one user may favorite both a base and one of its
            // ancestors.
            receiverIds = receiverIds.Distinct().Except(receivedUserIds).Where(n => Authorizer.Instance().Wiki_View(wiki, n)).ToList();

            {
                //构造活动
                var activity = new Activity
                {
                    UserId = wiki.UserCreated,
                    SourceId = wiki.Id,
                    SourceTenantTypeId = TenantTypeIds.Instance().Wiki(),
                    OwnerId = wiki.UserCreated,
                    OwnerType = TenantTypeIds.Instance().User(),
                    ActivityItemKey = ActivityItemKeys.Instance().CreateWikiInKB()
                };
                // Unlike the tag path, Generate and the notice run even when receiverIds is empty.
                this.activityService.Generate(activity, receiverIds);
                ActivityMessenger.SendNewActivitiesNoticeToUser(receiverIds, activity.OwnerType, activity.SourceTenantTypeId, activity.ActivityItemKey, 0, wiki.UserCreated);

                receivedUserIds.AddRange(receiverIds);
            }
        }

        /// <summary>
        /// 维基编辑后，在企业图文库下产生的活动
        /// </summary>
        /// <param name="wiki"></param>
        private void wikiUpdatedInCompanyKB(Wiki wiki, ref List<long> receivedUserIds)
        {
            //企业图文库下创建的活动,接收用户包括，创建人，编辑人， 历史更新过的人
            var userIds = new List<long>();

            //历史编辑人
            var history = this.wikiService.GetHistories(wiki.Id, pageSize: int.MaxValue, pageIndex: 1);
            // A page size of int.MaxValue with page index 1 fetches every history entry in one
            // page; each entry contributes its UserModified.
            var historyUserIds = history.Select(n => n.UserModified);
            userIds.AddRange(historyUserIds);
            userIds.Add(wiki.UserCreated);
            userIds.Add(wiki.UserModified);
            // Example: history entries by users 5 and 7, creator 5 and current editor 9 give 5, 7,
            // 9 after Distinct, before the exclusion and view filters.
            userIds = userIds.Distinct().Except(receivedUserIds).Where(n => Authorizer.Instance().Wiki_View(wiki, n)).ToList();

            var kib = this.knowledgeService.GetKnowledgeInBaseByKnowledgeId(wiki.Id);
            this.knowledgeService.GetKB(kib.KBId);

            //构造活动
            var activity = new Activity
            {
                UserId = wiki.UserModified,
                SourceId = wiki.Id,
                SourceTenantTypeId = TenantTypeIds.Instance().Wiki(),
                OwnerId = wiki.UserModified,
                OwnerType = TenantTypeIds.Instance().User(),
                ActivityItemKey = ActivityItemKeys.Instance().UpdateWikiInKB()
            };
            // The activity is attributed to and owned by the current editor, not the creator.
            this.activityService.Generate(activity, userIds);
            ActivityMessenger.SendNewActivitiesNoticeToUser(userIds, activity.OwnerType, activity.SourceTenantTypeId, activity.ActivityItemKey, 0, wiki.UserModified);
            receivedUserIds.AddRange(userIds);
        }

        /// <summary>
        /// 维基创建后或编辑后，在团队图文库下产生的活动
        /// </summary>
        /// <param name="wiki"></param>
        private void wikiCreatedOrUpdatedInTeamKB(Wiki wiki, string eventOperationType, ref List<long> receivedUserIds)
        {
            // The activity built here belongs to the base owner and base type rather than to a
            // user.
            var kib = this.knowledgeService.GetKnowledgeInBaseByKnowledgeId(wiki.Id);
            var kb = this.knowledgeService.GetKB(kib.KBId);

            //构造活动
            var activity = new Activity
            {
                UserId = wiki.UserModified,
                SourceId = wiki.Id,
                SourceTenantTypeId = TenantTypeIds.Instance().Wiki(),
                OwnerId = kb.OwnerId,
                OwnerType = kb.TenantTypeId,
                ActivityItemKey = eventOperationType == EventOperationType.Instance().Create() ? ActivityItemKeys.Instance().CreateWikiInKB() : ActivityItemKeys.Instance().UpdateWikiInKB()
            };
            // Generate gets null receivers here, while the other paths pass explicit user lists; a
            // notice to the base owner follows.
            this.activityService.Generate(activity, null);
            ActivityMessenger.SendNewActivitiesNoticeToTeam(activity.OwnerType, activity.SourceTenantTypeId, activity.ActivityItemKey, activity.OwnerId, activity.UserId);

            // A null member list is treated as empty, leaving no per-user notices.
            var users = this.userService.GetTeamMembers(kb.OwnerId) ?? new List<User>();

            // Members are not appended to receivedUserIds; this is the last path to run for
            // non-user bases, so nothing later reads the list.
            var receiverIds = users.Select(n => n.UserId).Except(receivedUserIds).Where(n => Authorizer.Instance().Wiki_View(wiki, n)).ToList();

            // The per-member notices use the User owner type while the activity itself keeps the
            // base owner type.
            ActivityMessenger.SendNewActivitiesNoticeToUser(receiverIds, TenantTypeIds.Instance().User(), activity.SourceTenantTypeId, activity.ActivityItemKey, 0, activity.UserId);
        }

        /// <summary>
        /// 维基创建后或编辑后，在用户图文库下产生的活动
        /// 如果是在公开用户库下创建的 维基， 关注了该用户的人，可以接收到该活动。
        /// </summary>
        /// <param name="wiki"></param>
        private void wikiCreatedOrUpdatedInUserKB(Wiki wiki, string eventOperationType, ref List<long> receivedUserIds)
        {
            var kib = this.knowledgeService.GetKnowledgeInBaseByKnowledgeId(wiki.Id);
            var kb = this.knowledgeService.GetKB(kib.KBId);

            //构造活动
            var activity = new Activity
            {
                UserId = wiki.UserModified,
                SourceId = wiki.Id,
                SourceTenantTypeId = TenantTypeIds.Instance().Wiki(),
                OwnerId = wiki.UserModified,
                OwnerType = TenantTypeIds.Instance().User(),
                ActivityItemKey = eventOperationType == EventOperationType.Instance().Create() ? ActivityItemKeys.Instance().CreateWikiInKB() : ActivityItemKeys.Instance().UpdateWikiInKB()
            };
            //关注活动创建者的用户
            var followerIds = this.followService.GetFollower(wiki.UserCreated, null, int.MaxValue, 1).Select(n => n.UserId);
            // Followers of the creator come from one page of size int.MaxValue, and the creator is
            // added as well, though the activity is attributed to the current editor.
            List<long> receivers = new List<long>(followerIds) { wiki.UserCreated };
            // Example: followers 3 and 4 plus creator 4, with 3 already reached, leave only 4
            // before the view check.
            receivers = receivers.Distinct().Except(receivedUserIds).Where(n => Authorizer.Instance().Wiki_View(wiki, n)).ToList();
            this.activityService.Generate(activity, receivers);
            ActivityMessenger.SendNewActivitiesNoticeToUser(receivers, activity.OwnerType, activity.SourceTenantTypeId, activity.ActivityItemKey, 0, wiki.UserModified);
            receivedUserIds.AddRange(receivers);
        }

        /// <summary>
        /// 维基编辑后，为收藏了该维基的用户产生活动
        /// </summary>
        /// <param name="wiki"></param>
        private void wikiUpdatedActivityForFavoritedUser(Wiki wiki, ref List<long> receivedUserIds)
        {
            var kib = this.knowledgeService.GetKnowledgeInBaseByKnowledgeId(wiki.Id);
            var kb = this.knowledgeService.GetKB(kib.KBId);

            //构造活动
            var activity = new Activity
            {
                UserId = wiki.UserModified,
                SourceId = wiki.Id,
                SourceTenantTypeId = TenantTypeIds.Instance().Wiki(),
                OwnerId = wiki.UserModified,
                OwnerType = TenantTypeIds.Instance().User(),
                ActivityItemKey = ActivityItemKeys.Instance().UpdateWikiInKB()
            };

            // Favoriters of the wiki itself, keyed by the wiki id and the Wiki type.
            var favoriteUserIds = this.favoriteService.GetFavoritedUserIds(wiki.Id, TenantTypeIds.Instance().Wiki());

            List<long> receivers = new List<long>(favoriteUserIds);
            receivers = receivers.Distinct().Except(receivedUserIds).Where(n => Authorizer.Instance().Wiki_View(wiki, n)).ToList();
            this.activityService.Generate(activity, receivers);
            ActivityMessenger.SendNewActivitiesNoticeToUser(receivers, activity.OwnerType, activity.SourceTenantTypeId, activity.ActivityItemKey, 0, wiki.UserModified);
            receivedUserIds.AddRange(receivers);
        }

        /// <summary>
        /// 当维基删除后
        /// </summary>
        /// <param name="wiki"></param>
        /// <param name="eventArgs"></param>
        private void Wiki_Deleted(Wiki wiki, CommonEventArgs eventArgs)
        {
            // Deletes by the wiki id and Wiki type, the pair the base activities store as source;
            // tag activities are keyed by tag reference id and are left to TagReference_Deleted.
            if (eventArgs.EventOperationType == EventOperationType.Instance().Delete())
            {
                //删除活动
                this.activityService.Delete(wiki.Id, TenantTypeIds.Instance().Wiki());
            }
        }

        /// <summary>
        /// 维基从 标签中删除后，对应的活动取消显示
        /// </summary>
        /// <param name="tagReference"></param>
        /// <param name="eventArgs"></param>
        private void TagReference_Deleted(TagReference tagReference, CommonEventArgs eventArgs)
        {
            if (eventArgs.EventOperationType == EventOperationType.Instance().Delete())
            {
                // The reference id matches the SourceId that wikiCreatedInTag stored for this
                // tag's activity.
                this.activityService.Delete(tagReference.Id, TenantTypeIds.Instance().TagReference());
            }
        }
    }
}
