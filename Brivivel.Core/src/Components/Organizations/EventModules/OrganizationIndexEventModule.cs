/*
 * Keeps the organization search index in step with organization changes: RegisterEventHandler
 * subscribes to the organization event bus, and each After event is sent by operation type to
 * insert, update or delete on the searcher. The searcher is lazy, so its search engine is not
 * built until Value is first read.
 */
using Brivivel.Core.Components.Organizations.Search;
using Brivivel.Events;
using System;

namespace Brivivel.Core.Components.Organizations.EventModules
{
    public class OrganizationIndexEventModule : IEventModule
    {
        public Lazy<OrganizationSearcher> organizationSearcher { get; set; }

        public OrganizationService organizationService { get; set; }

        public void RegisterEventHandler()
        {
            EventBus<Organization>.Instance().After += Organization_After;
        }

        /// <summary>
        /// Operation types other than create, update and delete pass through with no index change;
        /// a delete needs only the organization's id.
        /// </summary>
        void Organization_After(Organization org, CommonEventArgs eventArgs)
        {
            if (eventArgs.EventOperationType == EventOperationType.Instance().Create())
            {
                organizationSearcher.Value.Insert(org);
            }
            else if (eventArgs.EventOperationType == EventOperationType.Instance().Update())
            {
                organizationSearcher.Value.Update(org);
            }
            else if (eventArgs.EventOperationType == EventOperationType.Instance().Delete())
            {
                organizationSearcher.Value.Delete(org.Id);
            }
        }
    }
}
