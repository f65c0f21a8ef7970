/*
 * Keeps the knowledge search index in step with attachments. It listens to library membership
 * events and attachment events, and inserts, updates or deletes index entries through
 * knowledgeSearcher. History rows (ReferenceId above 0) are never indexed, and an attachment's own
 * update reaches the index only if the attachment has a library entry. RegisterEventHandler must
 * run once before any of this happens.
 */
using System;
using System.Web;
using Brivivel.Core.Components.KnowledgeManagement.Search;
using Brivivel.Events;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.KnowledgeManagement;

namespace Brivivel.Core.Components.Attachments.Modules
{
    /// <summary>
    /// 附件在知识管理中的事件处理
    /// </summary>
    public class AttachmentIndexEventModule:IEventModule
    {
        #region 依赖

        public KnowledgeService knowledgeService { get; set; }

        public AttachmentService attachmentService { get; set; }

        /// <summary>
        /// Lazy, so the searcher is created only when the first index change happens.
        /// </summary>
        public Lazy<KnowledgeSearcher> knowledgeSearcher { get; set; }

        #endregion

        /// <summary>
        /// 注册事件处理
        /// </summary>
        public void RegisterEventHandler()
        {
            EventBus<KnowledgeInBase>.Instance().After += KnowledgeInBase_After;

            Events.EventBus<Attachment>.Instance().After+=Attachment_After;
        }

       
        /// <summary>
        /// 附件进入知识库后创建或更新或移除出知识库操作
        /// </summary>
        /// <param name="kib"></param>
        /// <param name="eventArgs"></param>
        private void KnowledgeInBase_After(KnowledgeInBase kib, CommonEventArgs eventArgs)
        {
            // Library entries for other tenant types are ignored.
            if (!kib.TenantTypeId.Equals(TenantTypeIds.Instance().Attachment()))
            {
                return;
            }
            if (eventArgs.EventOperationType == EventOperationType.Instance().Create())
            {
                Attachment attachment = attachmentService.Get(kib.KnowledgeId);
                if (attachment.ReferenceId > 0)
                {
                    return;
                }
                // Only a current version is indexed, as a Knowledge.
                knowledgeSearcher.Value.Insert((Knowledge)attachment);
            }
            else if (eventArgs.EventOperationType == EventOperationType.Instance().Update())
            {
                Attachment attachment = attachmentService.Get(kib.KnowledgeId);
                if (attachment.ReferenceId > 0)
                {
                    return;
                }
                knowledgeSearcher.Value.Update(attachment);
            }
            else if (eventArgs.EventOperationType == EventOperationType.Instance().Delete())
            {
                // Removal needs only the knowledge id, so the attachment is not looked up.
                knowledgeSearcher.Value.Delete(kib.KnowledgeId);
            }
        }

        /// <summary>
        /// 附件更新后操作
        /// </summary>
        /// <param name="attachment"></param>
        /// <param name="eventArgs"></param>
        private void Attachment_After(Attachment attachment, CommonEventArgs eventArgs)
        {            
            if (attachment.ReferenceId>0)
            {
                return;
            }

            #region 更删操作需要判断是否入库
            // Only updates are handled from the attachment bus. An attachment with no library
            // entry is not in the index, so it is skipped.
            if (eventArgs.EventOperationType == EventOperationType.Instance().Update())
            {
                KnowledgeInBase kib = knowledgeService.GetKnowledgeInBaseByKnowledgeId(attachment.Id);
                if (kib == null)
                {
                    return;
                }
                knowledgeSearcher.Value.Update(attachment);
            }
            #endregion

        }
    }
}
