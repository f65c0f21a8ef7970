/*
 * Keeps wiki entries in the knowledge search index. Adding, updating or removing a wiki's
 * knowledge-base link drives insert, update or delete. A wiki's own update refreshes its entry
 * only while such a link exists. Drafts and wikis with a positive ReferenceId are kept out of
 * inserts and updates.
 */
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.KnowledgeManagement.Search;
using Brivivel.Events;
using System;

namespace Brivivel.Core.Components.Wikies.EventModules
{
    public class WikiIndexEventModule : IEventModule
    {
        public WikiService wikiService { get; set; }

        public Core.Components.KnowledgeManagement.KnowledgeService knowledgeService { get; set; }

        public Lazy<KnowledgeSearcher> knowledgeSearcher { get; set; }

        public void RegisterEventHandler()
        {
            EventBus<Core.Components.KnowledgeManagement.Models.KnowledgeInBase>.Instance().After += KnowledgeInBase_After;
            EventBus<Wiki>.Instance().After += Wiki_After;
        }

        private void KnowledgeInBase_After(Core.Components.KnowledgeManagement.Models.KnowledgeInBase kib, CommonEventArgs eventArgs)
        {
            // Knowledge-base links for other tenant types are ignored here.
            if (!kib.TenantTypeId.Equals(Brivivel.Core.TenantTypes.TenantTypeIds.Instance().Wiki()))
            {
                return;
            }

            if (eventArgs.EventOperationType == EventOperationType.Instance().Create())
            {
                // The event carries only the link, so the wiki is reloaded by KnowledgeId to check
                // its draft and reference state.
                var wiki = this.wikiService.Get(kib.KnowledgeId);
                if (wiki.IsDraft || wiki.ReferenceId > 0)
                {
                    return;
                }
                this.knowledgeSearcher.Value.Insert(wiki);
            }
            else if (eventArgs.EventOperationType == EventOperationType.Instance().Update())
            {
                var wiki = this.wikiService.Get(kib.KnowledgeId);
                if (wiki.IsDraft || wiki.ReferenceId > 0)
                {
                    return;
                }
                this.knowledgeSearcher.Value.Update(wiki);
            }
            else if (eventArgs.EventOperationType == EventOperationType.Instance().Delete())
            {
                // Deletion skips the draft and reference checks and removes by KnowledgeId, so a
                // wiki that was never indexed still gets a delete call.
                this.knowledgeSearcher.Value.Delete(kib.KnowledgeId);
            }
        }

        private void Wiki_After(Wiki wiki, CommonEventArgs eventArgs)
        {
            if (wiki.IsDraft || wiki.ReferenceId > 0)
            {
                return;
            }

            // Create and delete events on the wiki itself change nothing here; indexing on
            // creation comes through the knowledge-base link handler above.
            if (eventArgs.EventOperationType == EventOperationType.Instance().Update())
            {
                var kib = this.knowledgeService.GetKnowledgeInBaseByKnowledgeId(wiki.Id);
                // A wiki not yet placed in a knowledge base is not indexed when it is updated.
                if (kib == null)
                {
                    return;
                }
                this.knowledgeSearcher.Value.Update(wiki);
            }
        }
    }
}
