/*
 * Keeps the KnowledgeCount owner-data counter in step as items enter and leave knowledge bases.
 * The create handler listens on the CommonEventArgs bus and adds one, reloading wikis so that
 * drafts are skipped. The delete handler listens on the KnowledgeEventArgs bus and subtracts one,
 * reading the removed item from the event args. The counter is keyed by the library's OwnerId and
 * TenantTypeId, so all libraries of one owner share a single count.
 */
using Brivivel.Caching;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.KnowledgeManagement.Repositories;
using Brivivel.Core.Components.OwnerDatas;
using Brivivel.Core.Components.Wikies;
using Brivivel.Environment;
using Brivivel.Events;

namespace Brivivel.Core.Components.KnowledgeManagement.EventModules
{
    public class KnowledgeStatisticsEventModule : IEventModule
    {
        public OwnerDataService ownerDataService { get; set; }
        public KnowledgeService knowledgeService { get; set; }
        public AttachmentService attachmentService { get; set; }
        public WikiService wikiService { get; set; }
        public void RegisterEventHandler()
        {
            EventBus<KnowledgeInBase>.Instance().After += new CommonEventHandler<KnowledgeInBase, CommonEventArgs>(KnowledgeOwnerDataModule_After);
            EventBus<KnowledgeInBase, KnowledgeEventArgs>.Instance().After += new CommonEventHandler<KnowledgeInBase, KnowledgeEventArgs>(KnowledgeOwnerDataDeleteEventModule_After);
        }

        void KnowledgeOwnerDataModule_After(KnowledgeInBase knowledgeInBase, CommonEventArgs eventArgs)
        {
            // The library is loaded for every event, before the operation type is checked.
            KnowledgeBase kb = knowledgeService.GetKB(knowledgeInBase.KBId);
            if (eventArgs.EventOperationType == EventOperationType.Instance().Create())
            {

                // Items of any other tenant type leave the counter unchanged.
                if (knowledgeInBase.TenantTypeId==Brivivel.Core.Components.Wikies.TenantTypeIdsExtensions.Wiki(Brivivel.Core.TenantTypes.TenantTypeIds.Instance()))
                {
                    Wiki wiki = wikiService.Get(knowledgeInBase.KnowledgeId);
                    if (wiki.IsDraft)
                    {
                        return;
                    }
                    // Example: an owner whose count is 3 goes to 4.
                    ownerDataService.AddLong(kb.OwnerId, kb.TenantTypeId,OwnerDataKeys.Instance().KnowledgeCount(), 1);
                }
                else if(knowledgeInBase.TenantTypeId==Brivivel.Core.Components.Attachments.TenantTypeIdsExtensions.Attachment(Brivivel.Core.TenantTypes.TenantTypeIds.Instance()))
                {
                    // On create every attachment is counted, whatever its ReferenceId.
                    ownerDataService.AddLong(kb.OwnerId, kb.TenantTypeId, OwnerDataKeys.Instance().KnowledgeCount(), 1);
                }

            }
        }

        void KnowledgeOwnerDataDeleteEventModule_After(KnowledgeInBase knowledgeInBase, KnowledgeEventArgs eventArgs)
        {
            KnowledgeBase kb = knowledgeService.GetKB(knowledgeInBase.KBId);
            if (eventArgs.EventOperationType == EventOperationType.Instance().Delete())
            {

                if (knowledgeInBase.TenantTypeId == Core.Components.Wikies.TenantTypeIdsExtensions.Wiki(Brivivel.Core.TenantTypes.TenantTypeIds.Instance()))
                {
                    // The draft flag is taken from the event's entity rather than reloaded through
                    // wikiService.
                    Wiki wiki = eventArgs.Knowledge as Wiki;
                    if (wiki.IsDraft)
                    {
                        return;
                    }
                    ownerDataService.AddLong(kb.OwnerId, kb.TenantTypeId, OwnerDataKeys.Instance().KnowledgeCount(), -1);
                }
                else if (knowledgeInBase.TenantTypeId == Core.Components.Attachments.TenantTypeIdsExtensions.Attachment(Brivivel.Core.TenantTypes.TenantTypeIds.Instance()))
                {
                    Attachment attachment = attachmentService.Get(knowledgeInBase.KnowledgeId);
                    // History copies (ReferenceId above 0) are not counted; the attachment fetched
                    // above is not used.
                    if (eventArgs.Knowledge.ReferenceId != 0)
                    {
                        return;
                    }
                    // Example: an attachment with ReferenceId 0 brings a count of 4 down to 3.
                    ownerDataService.AddLong(kb.OwnerId, kb.TenantTypeId, OwnerDataKeys.Instance().KnowledgeCount(), -1);
                }

            }
        }
    }
}
