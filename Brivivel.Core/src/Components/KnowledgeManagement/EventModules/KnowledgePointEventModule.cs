/*
 * Awards and deducts user and team points when knowledge items are placed into or removed from a
 * knowledge base. RegisterEventHandler hooks two handlers onto KnowledgeInBase after-events. The
 * KnowledgeEventArgs bus drives deletions, where the removed item arrives in the event args. The
 * plain CommonEventArgs bus drives creations, where the wiki or attachment is reloaded from its
 * service. Both handlers load the library, skip libraries of the User tenant type, and choose a
 * company or team key for the author plus a wiki or attachment key for the library owner; drafts
 * earn and lose nothing.
 */
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Points;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Wikies;
using Brivivel.Core.TenantTypes;
using Brivivel.Environment;
using Brivivel.Events;

namespace Brivivel.Core.Components.KnowledgeManagement.EventModules
{
    /// <summary>
    /// The five service properties are set from outside before the handlers run; none is assigned
    /// in this class.
    /// </summary>
    public class KnowledgePointEventModule : IEventModule
    {
        public PointService pointService { get; set; }
        public KnowledgeService knowledgeService { get; set; }
        public OrganizationService organizationService { get; set; }
        public WikiService wikiService { get; set; }
        public AttachmentService attachmentService { get; set; }
        public void RegisterEventHandler()
        {
            // Deletions come through this typed bus because its args carry the removed wiki or
            // attachment, which may no longer be loadable by id.
            EventBus<KnowledgeInBase, KnowledgeEventArgs>.Instance().After += new CommonEventHandler<KnowledgeInBase, KnowledgeEventArgs>(KnowledgePointEventModule_After);
            EventBus<KnowledgeInBase>.Instance().After += new CommonEventHandler<KnowledgeInBase, CommonEventArgs>(KnowledgePointModule_After);
        }

        /// <summary>
        /// Runs after every KnowledgeInBase event on the typed bus but acts only on Delete,
        /// deducting from the author and from the library owner.
        /// </summary>
        void KnowledgePointEventModule_After(KnowledgeInBase kib, KnowledgeEventArgs eventArgs)
        {
            KnowledgeBase kb = knowledgeService.GetKB(kib.KBId);
            // Libraries of the User tenant type take no part in points, on delete as on create.
            if (kb.TenantTypeId == TenantTypeIds.Instance().User())
            {
                return;
            }

           
            // The company id separates the company's own library from other Organization-owned
            // libraries.
            long companyId = organizationService.GetCompanyId();
            string pointItemKey = string.Empty;
            string pointItemKey1 = string.Empty;
            string description = string.Empty;

            if (eventArgs.EventOperationType == EventOperationType.Instance().Delete())
            {
                // Example: an Organization library with OwnerId 5 while GetCompanyId returns 5
                // gets DeleteCompanyKnowledge; the same tenant type with OwnerId 8, or any other
                // non-User tenant type, gets DeleteTeamKnowledge.
                if (kb.TenantTypeId ==
                    Core.Components.Organizations.TenantTypeIdsExtensions.Organization(
                        Brivivel.Core.TenantTypes.TenantTypeIds.Instance()) && kb.OwnerId == companyId)
                {
                    pointItemKey = PointItemKeys.Instance().DeleteCompanyKnowledge();
                    description = "在公司文库中删除知识，系统扣除积分";
                }
                else
                {
                    pointItemKey = PointItemKeys.Instance().DeleteTeamKnowledge();
                    description = "在团队文库中删除知识，系统扣除积分";
                }

                // The team key follows the placement's TenantTypeId and stays empty for any type
                // other than wiki or attachment.
                if (kib.TenantTypeId == Core.Components.Wikies.TenantTypeIdsExtensions.Wiki(TenantTypeIds.Instance()))
                {
                    pointItemKey1 = Core.Components.Wikies.PointItemKeysExtensions.DeleteWiki(PointItemKeys.Instance());
                }
                else if (kib.TenantTypeId ==
                         Core.Components.Attachments.TenantTypeIdsExtensions.Attachment(TenantTypeIds.Instance()))
                {
                    pointItemKey1 = Core.Components.Attachments.PointItemKeysExtensions.DeleteAttachment(PointItemKeys.Instance());
                }


                // This branch tests the runtime type of the carried entity, not kib.TenantTypeId;
                // everything that is not an Attachment takes the Wiki branch.
                if (eventArgs.Knowledge is Core.Components.Attachments.Attachment)
                {
                    // Only an attachment with ReferenceId 0 deducts from its uploader.
                    if (eventArgs.Knowledge.ReferenceId == 0)
                    {
                        pointService.AddUserPoint(eventArgs.Knowledge.UserCreated, pointItemKey, description);
                    }
                }
                else
                {
                    Wiki wiki = eventArgs.Knowledge as Wiki;
                    // For wikis the user deduction depends only on the draft flag.
                    if (!wiki.IsDraft)
                    {
                        pointService.AddUserPoint(wiki.UserCreated, pointItemKey, description);
                    }

                }
                // The team deduction skips drafts and items with a positive ReferenceId, matching
                // the create path, which awards no team points for them.
                Wiki deletedWiki = eventArgs.Knowledge as Wiki;
                // deletedWiki is null for attachments, so for them only ReferenceId decides.
                if (eventArgs.Knowledge.ReferenceId <= 0 && (deletedWiki == null || !deletedWiki.IsDraft))
                {
                    pointService.AddTeamPoint(kb.OwnerId, kb.TenantTypeId, pointItemKey1);
                }
            }
        }

        /// <summary>
        /// Acts only on Create; CommonEventArgs carry no entity, so the item is reloaded by
        /// KnowledgeId according to the placement's tenant type.
        /// </summary>
        void KnowledgePointModule_After(KnowledgeInBase kib, CommonEventArgs eventArgs)
        {
            KnowledgeBase kb = knowledgeService.GetKB(kib.KBId);
            if (kb.TenantTypeId == TenantTypeIds.Instance().User())
            {
                return;
            }
            long companyId = organizationService.GetCompanyId();
            string pointItemKey = string.Empty;
            string pointItemKey1 = string.Empty;
            string description = string.Empty;
            if (eventArgs.EventOperationType == EventOperationType.Instance().Create())
            {
  
                Knowledge knowledge = null;
                if (kib.TenantTypeId==Brivivel.Core.Components.Wikies.TenantTypeIdsExtensions.Wiki(Brivivel.Core.TenantTypes.TenantTypeIds.Instance()))
                {

                    Wiki wiki = wikiService.Get(kib.KnowledgeId);
                    // A draft returns before any point is given, which the delete path mirrors.
                    if (wiki.IsDraft)
                    {
                        return;
                    }
                    knowledge = wiki;
                }

                else if (kib.TenantTypeId==Core.Components.Attachments.TenantTypeIdsExtensions.Attachment(Brivivel.Core.TenantTypes.TenantTypeIds.Instance()))
                {
                    knowledge=attachmentService.Get(kib.KnowledgeId);
                }

                // Example: ReferenceId 3 stops here with no points; ReferenceId 0 goes on to both
                // awards.
                if (knowledge.ReferenceId > 0)
                {
                   return;
                }
                // Same company-versus-team rule as on delete.
                if (kb.TenantTypeId == Core.Components.Organizations.TenantTypeIdsExtensions.Organization(Brivivel.Core.TenantTypes.TenantTypeIds.Instance()) && kb.OwnerId==companyId)
                {
                    pointItemKey = PointItemKeys.Instance().CreateCompanyKnowledge();
                    description = "在公司文库中新增知识，系统奖励积分";
                }
                else
                {
                    pointItemKey = PointItemKeys.Instance().CreateTeamKnowledge();
                    description = "在团队文库中新增知识，系统奖励积分";
                }

                if (kib.TenantTypeId == Core.Components.Wikies.TenantTypeIdsExtensions.Wiki(Brivivel.Core.TenantTypes.TenantTypeIds.Instance()))
                {
                    pointItemKey1 = Core.Components.Wikies.PointItemKeysExtensions.CreateWiki(PointItemKeys.Instance());
                }
                else if (kib.TenantTypeId ==Core.Components.Attachments.TenantTypeIdsExtensions.Attachment(Brivivel.Core.TenantTypes.TenantTypeIds.Instance()))
                {
                    pointItemKey1 = Core.Components.Attachments.PointItemKeysExtensions.UploadAttachment(PointItemKeys.Instance());
                }

                // User points go to the item's creator, not the library's; team points go to the
                // library owner under the library's tenant type.
                pointService.AddUserPoint(knowledge.UserCreated, pointItemKey, description);
                pointService.AddTeamPoint(kb.OwnerId, kb.TenantTypeId, pointItemKey1);

            }
        }
    }
}
