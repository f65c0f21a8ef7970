/*
 * Awards or deducts user points in response to EventBus<Attachment> events, ignoring history rows.
 * Creating an attachment credits its creator, and deleting it charges the creator through the
 * DeleteAttachment item. An update credits the modifier only on their first edit of that
 * attachment, judged from its history rows.
 */
using System;
using System.Linq;
using System.Web;
using Brivivel.Events;
using Brivivel.Core.Components.Points;

namespace Brivivel.Core.Components.Attachments.Modules
{
    /// <summary>
    /// 附件相关的积分事件处理器，附件的创建、更新、删除后的积分处理
    /// </summary>
    public class AttachmentPointEventModule : IEventModule
    {
        #region 依赖 服务

        public PointService pointService { get; set; }

        public AttachmentService attachmentService { get;set;}

        #endregion

        #region IEventModule 成员

        public void RegisterEventHandler()
        {
            EventBus<Attachment>.Instance().After+=(entity, eventArgs) => this.Attachment_After(entity, eventArgs); 
        }

        #endregion

        #region  创建、更新与删除 附件后 需要执行的操作


        /// <summary>
        /// 附件操作之后的事件处理器
        /// </summary>       
        private void Attachment_After(Attachment attachment, Events.CommonEventArgs eventArgs)
        {
            string itemKey = string.Empty;
            string description = string.Empty;
            if (attachment.ReferenceId > 0)
            {
                return;
            }
            if (eventArgs.EventOperationType == EventOperationType.Instance().Create())
            {
                itemKey = PointItemKeys.Instance().UploadAttachment();
                description = "上传文档，系统奖励积分";
                this.pointService.AddUserPoint(attachment.UserCreated, itemKey, description);
            }
            else if (eventArgs.EventOperationType == EventOperationType.Instance().Update())
            {
                var histories = attachmentService.GetHistories(attachment.Id,Int32.MaxValue);
                // AttachmentService.Update inserts the snapshot from before the update before it
                // raises the event. If A created the file and B edits it, the only history row
                // names A, so B gains points. On B's next edit a row names B, so B gains none.
                if (histories.Count(n => n.UserModified == attachment.UserModified) == 0)
                {
                    itemKey = PointItemKeys.Instance().UploadAttachment();
                    description = "更新文档，系统奖励积分";
                    this.pointService.AddUserPoint(attachment.UserModified, itemKey, description);
                }
            }
            else if (eventArgs.EventOperationType == EventOperationType.Instance().Delete())
            {
                itemKey = PointItemKeys.Instance().DeleteAttachment();
                description = "删除文档，系统扣除积分";
                // The deduction always goes to the creator, even when another user deletes the
                // attachment.
                this.pointService.AddUserPoint(attachment.UserCreated, itemKey, description);
            }
         
            
        }
        #endregion
    }
}
