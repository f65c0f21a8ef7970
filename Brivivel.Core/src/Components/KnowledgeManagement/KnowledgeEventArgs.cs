/*
 * Extends CommonEventArgs with the wiki or attachment a knowledge event concerns, so that
 * after-delete handlers can inspect the removed item.
 */
using Brivivel.Events;

namespace Brivivel.Core.Components.KnowledgeManagement
{
    public class KnowledgeEventArgs : CommonEventArgs
    {
        public KnowledgeEventArgs(Models.Knowledge knowledge, string eventOperationType)
        :base(eventOperationType)
        {
           Knowledge=knowledge;
        }
        public Models.Knowledge Knowledge { get; set; }

    }
}
