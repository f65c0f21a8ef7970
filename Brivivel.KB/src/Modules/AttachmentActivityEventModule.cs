/*
 * Turns knowledge-base and attachment events into activity records and real-time notices for
 * attachments, and deletes those activities when the attachment or tag reference is deleted.
 * RegisterEventHandler subscribes handlers to the After stage of three event buses. Each handler
 * filters on the event's operation type. The create and update handlers build one list of user ids
 * and pass it by ref through the helpers in a fixed order. Each helper drops ids already on the
 * list and ids that fail Authorizer's Attachment_View check, so earlier audiences take priority.
 * The helpers look up the attachment's KnowledgeInBase and KB again through knowledgeService.
 */
using System.Collections.Generic;
using System.Linq;
using Brivivel.Core.Components.Activities;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Favorites;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Tags;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Hubs;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.TenantTypes;
using Brivivel.Events;
using Brivivel.KB.Extensions;

namespace Brivivel.KB.Modules
{
    public class AttachmentActivityEventModule : IEventModule
    {
        /// <summary>
        /// The services are public settable properties that this class never assigns, so they must
        /// be set before any registered handler runs. No handler checks them for null.
        /// </summary>
        public ActivityService activityService { get; set; }
        public KnowledgeService knowledgeService { get; set; }
        public AttachmentService attachmentService { get; set; }
        public FavoriteService favoriteService { get; set; }
        public TagService tagService { get; set; }
        public OrganizationService orgService { get; set; }
        public UserService userService { get; set; }

        /// <summary>
        /// Each call adds every handler again, so calling this twice makes each handler run twice
        /// per event.
        /// </summary>
        public void RegisterEventHandler()
        {
            EventBus<Core.Components.KnowledgeManagement.Models.KnowledgeInBase>.Instance().After +=
                 KnowledgeInBase_Created;
            // Attachment_Updated and Attachment_Deleted both receive every Attachment event. They
            // tell create, update and delete apart only through EventOperationType.
            EventBus<Core.Components.Attachments.Attachment>.Instance().After += Attachment_Updated;
            EventBus<Core.Components.Attachments.Attachment>.Instance().After += Attachment_Deleted;
            EventBus<TagReference>.Instance().After += TagReference_Deleted;
        }


        /// <summary>
        /// Fires when a knowledge item is placed in a KB. Only attachment-type items on Create are
        /// handled. For a company KB the order is KB audience, then tag audience, then team
        /// notices, and each step skips users an earlier step reached.
        /// </summary>
        private void KnowledgeInBase_Created(Core.Components.KnowledgeManagement.Models.KnowledgeInBase kib, CommonEventArgs eventArgs)
        {
            //只针对附件类型的知识处理动态
            if (kib.TenantTypeId != TenantTypeIds.Instance().Attachment())
                return;

            if (eventArgs.EventOperationType != EventOperationType.Instance().Create())
                return;

            // Neither lookup is null-checked, so a missing attachment or KB throws here or on the
            // next line.
            var att = attachmentService.Get(kib.KnowledgeId);
            var kb = knowledgeService.GetKB(kib.KBId);
            // Attachments with a positive ReferenceId produce no activity on create.
            // Attachment_Updated applies the same rule.
            if (att.ReferenceId > 0)
                return;

            //不考虑个人知识库
            if (kb.TenantTypeId == TenantTypeIds.Instance().User())
                return;

            // Accumulates the users who have already been sent an activity. It is passed by ref so
            // each helper can append the recipients it reached.
            var receivedUerIds = new List<long>();

            //记录应收用户个数：知识库中所有用户去重 ＋ 企业或者团队此时的所有成员 + 标签中的所有用户 ＋ 知识上层的企业知识库中的所有用户
            #region 企业知识库中新添加附件时，在企业知识库和与该知识库相关的标签接受动态
            var isCompanyKb = kb.TenantTypeId == TenantTypeIds.Instance().Organization() && kb.OwnerId == orgService.GetCompanyId();
            //知识库中新添加附件时，在企业知识库和与该知识库相关的标签分别接受一条动态
            if (isCompanyKb)
            {
                //企业知识库中新增加附件时，知识库中的所有用户会收到
                //企业知识库中的应该收到知识的用户更多，因此先发企业知识库接收
                attachmentCreatedInCompanyKB(att, ref receivedUerIds);

                // 知识库相关的标签，该标签中的所有用户都会收到动态
                attachmentCreatedInTag(att, ref receivedUerIds);
            }
            #endregion
            #region 给团队知识库上的标签发送动态（添加附件）

            //如果是企业知识库，则发布标签动态，如果是团队知识库，添加到该团队上的标签动态
            //团队应该收到动态已经在该团队知识库中发过了，所以不再重复发送

            if (kb.TenantTypeId != TenantTypeIds.Instance().User())
            {
                // Runs for every non-user KB, including a company KB after the two calls above.
                // The earlier return for user KBs means this condition always holds here.
                attachmentCreatedOrUpdatedInTeamKB(att, eventArgs.EventOperationType, ref receivedUerIds);
            }

            #endregion

        }

        /// <summary>
        /// Runs in a fixed order: history editors for a company KB, then users who favorited the
        /// attachment, then team notices, then tag activities. Each step filters against the
        /// recipients collected so far.
        /// </summary>
        private void Attachment_Updated(Core.Components.Attachments.Attachment attachment, CommonEventArgs eventArgs)
        {
            if (attachment.ReferenceId > 0)
                return;

            var kib = knowledgeService.GetKnowledgeInBaseByKnowledgeId(attachment.Id);
            // A null result means the attachment is not in any KB, so there is no audience.
            if (kib == null)
                return;

            var kb = knowledgeService.GetKB(kib.KBId);
            //不考虑个人知识库
            if (kb.TenantTypeId == TenantTypeIds.Instance().User())
                return;

            // The operation type is tested only after the lookups above, so Create and Delete
            // events on this bus also pass through those lookups before returning.
            if (eventArgs.EventOperationType != EventOperationType.Instance().Update())
                return;

            var receivedUerIds = new List<long>();

            #region 附件编辑时，如果是企业知识库，所有历史记录编辑者、创建者、更新者 和 知识库里收藏该附件的用户 会接收动态
            // A KB counts as the company KB only if its owner is an organization whose id equals
            // orgService.GetCompanyId().
            var isCompanyKb = kb.TenantTypeId == TenantTypeIds.Instance().Organization() && kb.OwnerId == orgService.GetCompanyId();
            if (isCompanyKb)
            {
                attachmentUpdatedInCompanyKB(attachment, ref receivedUerIds);
            }
            #endregion
            #region 收藏该附件的用户收到动态
            // Runs for every non-user KB, not only the company KB.
            attachmentUpdatedActivityForFavoritedUser(attachment, ref receivedUerIds);
            #endregion
            #region 给团队知识库或个人知识库（不考虑个人知识库）上的标签发送动态（修改附件）

            //如果是企业知识库，则发布标签动态，如果是团队知识库，添加到该团队上的标签动态
            //团队应该收到动态已经在该团队知识库中发过了，所以不再重复发送

            if (kb.TenantTypeId != TenantTypeIds.Instance().User())
            {
                // attachmentCreatedOrUpdatedInTeamKB leaves receivedUerIds unchanged. The tag step
                // that follows therefore filters only against the company-KB and favoriter
                // recipients.
                attachmentCreatedOrUpdatedInTeamKB(attachment, eventArgs.EventOperationType, ref receivedUerIds);
                attachmentCreatedInTag(attachment, ref receivedUerIds);
            }
            #endregion
        }

        //知识库中新添加附件时，在知识库相关的标签接受动态
        private void attachmentCreatedInTag(Core.Components.Attachments.Attachment attachment, ref List<long> receivedUserIds)
        {
            // Used for both creates and updates, and always with the CreateAttachmentInTag key.
            // One activity is generated per tag reference, and its source is the tag reference,
            // not the attachment.
            var kib = knowledgeService.GetKnowledgeInBaseByKnowledgeId(attachment.Id);
            var kb = knowledgeService.GetKB(kib.KBId);
            //不考虑个人知识库
            if (kb.TenantTypeId == TenantTypeIds.Instance().User())
                return;

            // If the attachment has no tag references, nothing is generated and receivedUserIds is
            // unchanged.
            var tagReferences = tagService.GetTagReferences(attachment.Id, TenantTypeIds.Instance().Attachment());
            var successList = new List<long>();

            foreach (var tagReference in tagReferences)
            {
                var activity = new Activity();
                activity.UserId = attachment.UserCreated;
                activity.SourceId = tagReference.Id;
                activity.SourceTenantTypeId = TenantTypeIds.Instance().TagReference();
                activity.OwnerId = attachment.UserCreated;
                activity.OwnerType = TenantTypeIds.Instance().User();
                activity.ActivityItemKey = ActivityItemKeys.Instance().CreateAttachmentInTag();
                var tag = tagService.Get(tagReference.TagId);

                //标签中的所有用户都会收到动态
                IEnumerable<long> tagStatUserIds = favoriteService.GetFavoritedUserIds(tag.Id, TenantTypeIds.Instance().Tag()).Distinct();
                // Example: users who favorited the tag are {4,5,7} and receivedUserIds holds {5}.
                // If user 7 fails Attachment_View, only {4} is sent the activity.
                var willSendActivityToUserIds = tagStatUserIds.Except(receivedUserIds).Where(n=>Authorizer.Instance().Attachment_View(attachment, n)).ToList();

                // Tags with no new recipients get no activity record. The KB helpers, by contrast,
                // call Generate even with an empty list.
                if (willSendActivityToUserIds.Any())
                {
                    activityService.Generate(activity, willSendActivityToUserIds);
                    successList.AddRange(willSendActivityToUserIds);
                    //实时推送动态
                    ActivityMessenger.SendNewActivitiesNoticeToUser(willSendActivityToUserIds,
                     activity.OwnerType, activity.SourceTenantTypeId, activity.ActivityItemKey, 0, attachment.UserCreated);
                }
            }
            // Recipients join receivedUserIds only after the loop. A user who favorited two of the
            // attachment's tags is therefore sent an activity for each tag.
            receivedUserIds.AddRange(successList.Distinct());
        }

        //企业知识库中添加附件的动态
        private void attachmentCreatedInCompanyKB(Core.Components.Attachments.Attachment attachment, ref List<long> receivedUserIds)
        {
            // Throws if the attachment is not linked to a KB, because kib is used without a null
            // check.
            var kib = knowledgeService.GetKnowledgeInBaseByKnowledgeId(attachment.Id);

            //知识库中所有用户都会收到动态
            var kbStatUserIds = new List<long>(favoriteService.GetFavoritedUserIds(kib.KBId, TenantTypeIds.Instance().KnowledgeBase()));

            //上层知识库中所有用户也都会收到动态
            var ancestorKBs = knowledgeService.GetAncestorKBs(kib.KBId);
            // Users who favorited any ancestor KB join the audience, so changes in a nested KB
            // reach followers of the KBs above it.
            foreach (var ancestorKB in ancestorKBs)
            {
                kbStatUserIds.AddRange(favoriteService.GetFavoritedUserIds(ancestorKB.Id, TenantTypeIds.Instance().KnowledgeBase()));
            }

            // Example: KB favoriters {1,2}, ancestor favoriters {2,3}, and an empty
            // receivedUserIds give {1,2,3}. Any user who fails Attachment_View is then removed.
            kbStatUserIds = kbStatUserIds.Distinct().Except(receivedUserIds).Where(n=>Authorizer.Instance().Attachment_View(attachment, n)).ToList();

            var kbInKB = knowledgeService.GetKB(kib.KBId);

            var activity = new Activity();
            activity.UserId = attachment.UserCreated;
            activity.SourceId = attachment.Id;
            activity.SourceTenantTypeId = TenantTypeIds.Instance().Attachment();
            activity.OwnerId = attachment.UserCreated;
            activity.OwnerType = TenantTypeIds.Instance().User();
            activity.ActivityItemKey = ActivityItemKeys.Instance().CreateAttachmentInKB();
            // A single activity is recorded for all recipients, and its owner is the attachment's
            // creator.
            activityService.Generate(activity, kbStatUserIds);

            ActivityMessenger.SendNewActivitiesNoticeToUser(kbStatUserIds,
                            activity.OwnerType, activity.SourceTenantTypeId, activity.ActivityItemKey, 0, attachment.UserCreated);
            receivedUserIds.AddRange(kbStatUserIds);
        }

        //修改企业知识库中附件的动态
        private void attachmentUpdatedInCompanyKB(Core.Components.Attachments.Attachment attachment, ref List<long> receivedUserIds)
        {
            var statUserIds = new List<long>();

            //知识库中修改的用户以往的更新者、创建者和最近的更新者
            var histories = attachmentService.GetHistories(attachment.Id, int.MaxValue);
            // int.MaxValue asks for the full history, so every past editor is included.
            var hisModifiedUserIds = histories.Select(n => n.UserModified);
            statUserIds.AddRange(hisModifiedUserIds);
            statUserIds.Add(attachment.UserCreated);
            // Example: history editors {8,8,9}, creator 7 and current modifier 9 give {8,9,7}
            // after Distinct.
            statUserIds.Add(attachment.UserModified);
            //剔除已经收到动态的用户
            statUserIds = statUserIds.Distinct().Except(receivedUserIds).Where(n=>Authorizer.Instance().Attachment_View(attachment, n)).ToList();

            var kib = knowledgeService.GetKnowledgeInBaseByKnowledgeId(attachment.Id);
            var kb = knowledgeService.GetKB(kib.KBId);

            var activity = new Activity();
            activity.UserId = attachment.UserModified;
            activity.SourceId = attachment.Id;
            activity.SourceTenantTypeId = TenantTypeIds.Instance().Attachment();
            activity.OwnerId = attachment.UserModified;
            activity.OwnerType = TenantTypeIds.Instance().User();
            activity.ActivityItemKey = ActivityItemKeys.Instance().UpdateAttachmentInKB();
            activityService.Generate(activity, statUserIds);
            //实时推送动态
            ActivityMessenger.SendNewActivitiesNoticeToUser(statUserIds,
                          activity.OwnerType, activity.SourceTenantTypeId, activity.ActivityItemKey, 0, attachment.UserModified);
            receivedUserIds.AddRange(statUserIds);
        }

        /// <summary>
        /// Publishes one activity owned by the KB owner, not by a user, and then sends notices to
        /// that owner's team members. receivedUserIds is read here but never extended.
        /// </summary>
        private void attachmentCreatedOrUpdatedInTeamKB(Core.Components.Attachments.Attachment attachment, string eventOperationType, ref List<long> receivedUserIds)
        {
            var kib = knowledgeService.GetKnowledgeInBaseByKnowledgeId(attachment.Id);

            var kb = knowledgeService.GetKB(kib.KBId);

            //团队创建（编辑）附件动态给团队发布（团队成员不关注团队知识库）
            var activity = new Activity();
            // UserModified is used as the actor even on Create.
            activity.UserId = attachment.UserModified;
            activity.SourceId = attachment.Id;
            activity.SourceTenantTypeId = TenantTypeIds.Instance().Attachment();
            activity.OwnerId = kb.OwnerId;
            activity.OwnerType = kb.TenantTypeId;

            // Any operation type other than Create falls through to the update key.
            activity.ActivityItemKey = eventOperationType == EventOperationType.Instance().Create() ? ActivityItemKeys.Instance().CreateAttachmentInKB() : ActivityItemKeys.Instance().UpdateAttachmentInKB();
            // No user list is passed. The activity is tied to its owner through OwnerId and
            // OwnerType.
            activityService.Generate(activity, null);
            // Notifies the team as a whole, using the KB owner's id and type.
            ActivityMessenger.SendNewActivitiesNoticeToTeam(activity.OwnerType, activity.SourceTenantTypeId,
                            activity.ActivityItemKey, activity.OwnerId, activity.UserId);

            //如果是团队知识库，则团队成员会收到修改后的动态
            var members = userService.GetTeamMembers(kb.OwnerId);
            // Members who were already reached, or who fail Attachment_View, get no personal
            // notice.
            List<long> memberIds = members.Select(n => n.UserId).Distinct().Except(receivedUserIds).Where(n=>Authorizer.Instance().Attachment_View(attachment, n)).ToList();

            // Members get only a notice here and no activity record of their own. The notice is
            // tagged with the User owner type rather than the KB's type.
            ActivityMessenger.SendNewActivitiesNoticeToUser(memberIds,
                           TenantTypeIds.Instance().User(), activity.SourceTenantTypeId, activity.ActivityItemKey, 0, activity.UserId);
        }

        //收藏该附件的用户收到的动态
        private void attachmentUpdatedActivityForFavoritedUser(Core.Components.Attachments.Attachment attachment, ref List<long> receivedUserIds)
        {
            var kib = knowledgeService.GetKnowledgeInBaseByKnowledgeId(attachment.Id);
            var kb = knowledgeService.GetKB(kib.KBId);

            var activity = new Activity();
            activity.UserId = attachment.UserModified;
            activity.SourceId = attachment.Id;
            activity.SourceTenantTypeId = TenantTypeIds.Instance().Attachment();
            activity.OwnerId = attachment.UserModified;
            activity.OwnerType = TenantTypeIds.Instance().User();
            activity.ActivityItemKey = ActivityItemKeys.Instance().UpdateAttachmentInKB();
            // Only users who favorited this exact attachment are included. Users who favorited its
            // KB or tags are handled by the other helpers.
            var favoritedUserIds = favoriteService.GetFavoritedUserIds(attachment.Id, TenantTypeIds.Instance().Attachment());

            var willReceivedUserIds = new List<long>(favoritedUserIds);
            willReceivedUserIds =
                willReceivedUserIds.Distinct().Except(receivedUserIds).Where(n=>Authorizer.Instance().Attachment_View(attachment, n)).ToList();

            // The activity is owned by the last modifier and uses the update key.
            activityService.Generate(activity, willReceivedUserIds);
            ActivityMessenger.SendNewActivitiesNoticeToUser(willReceivedUserIds,
                            activity.OwnerType, activity.SourceTenantTypeId, activity.ActivityItemKey, 0, attachment.UserModified);
            receivedUserIds.AddRange(willReceivedUserIds);
        }
        #region 附件删除时，处理活动流表、活动流项目表、活动流用户关系表、活动流任务表
        /// <summary>
        /// Removes activities whose source is the attachment itself. Tag activities use the tag
        /// reference as their source, so TagReference_Deleted removes those.
        /// </summary>
        private void Attachment_Deleted(Core.Components.Attachments.Attachment attachment, CommonEventArgs eventArgs)
        {
            if (eventArgs.EventOperationType == EventOperationType.Instance().Delete())
            {
                activityService.Delete(attachment.Id, TenantTypeIds.Instance().Attachment());
            }
        }
        #endregion
        #region 知识库中的某个附件被该知识库以及与该知识库相关的标签中删除时，处理活动流表、活动流项目表、活动流用户关系表、活动流任务表
        /// <summary>
        /// Deletes activities whose source is the tag reference, which are the ones
        /// attachmentCreatedInTag records.
        /// </summary>
        private void TagReference_Deleted(TagReference tagReference, CommonEventArgs eventArgs)
        {
            if (eventArgs.EventOperationType == EventOperationType.Instance().Delete())
            {
                activityService.Delete(tagReference.Id, TenantTypeIds.Instance().TagReference());
            }
        }
        #endregion
    }
}
