/*
 * Keeps a tag search index in step with tag changes. It subscribes to the after-event of the tag
 * event bus and forwards creates, deletes and updates to the searcher. Tag events raised before
 * RegisterEventHandler runs are not indexed.
 */
using Brivivel.Core.Components.Tags.Search;
using Brivivel.Events;
using System;

namespace Brivivel.Core.Components.Tags.EventModules
{
    public class TagIndexEventModule : IEventModule
    {
        /// <summary>
        /// Must be assigned before any event is handled. Value builds the searcher only on first
        /// use.
        /// </summary>
        public Lazy<TagSearcher> tagSearcher { get; set; }

        public void RegisterEventHandler()
        {
            // Each call adds another handler, so calling this twice would index every change
            // twice.
            EventBus<Tag>.Instance().After += new CommonEventHandler<Tag, CommonEventArgs>(Wiki_After);
        }

        void Wiki_After(Tag tag, CommonEventArgs eventArgs)
        {
            // Operation types other than these three are ignored. Delete passes only the tag id.
            if (eventArgs.EventOperationType == EventOperationType.Instance().Create())
            {
                tagSearcher.Value.Insert(tag);
            }
            else if (eventArgs.EventOperationType == EventOperationType.Instance().Delete())
            {
                tagSearcher.Value.Delete(tag.Id);
            }
            else if (eventArgs.EventOperationType == EventOperationType.Instance().Update())
            {
                tagSearcher.Value.Update(tag);
            }
        }
    }
}
